using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// Grid and screen maths for rooms of 13 by 13 cells, stored row by row from the bottom.
    /// </summary>
    public static class Utils
    {
        public static int GetFlatIndexFromGridLocation(GridLocation loc)
        {
            return loc.r * 13 + loc.c;
        }

        public static GridLocation GetGridLocationFromIndex(int i, int width)
        {
            return new GridLocation(i % width, i / width);
        }

        /// <summary>
        /// layout is indexed [column, row].
        /// </summary>
        public static void SetBoardArrayFromMatrix(BlockColor[,] layout, byte[] bytes)
        {
            for (int c = 0; c < layout.GetLength(0); c++)
            {
                for (int r = 0; r < layout.GetLength(1); r++)
                {
                    bytes[GetFlatIndexFromGridLocation(new GridLocation(c, r))] = (byte)layout[c, r];
                }
            }
        }

        /// <summary>
        /// 0 to 7 for the direction from origin to dir: Right, UpRight, Up, UpLeft, Left, DownLeft,
        /// Down, DownRight.
        /// </summary>
        public static int GetDirection(Vector2 dir, Vector2 origin)
        {
            Vector2 d = dir - origin;
            int octant = Mathf.RoundToInt(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg / 45f);
            return (octant + 8) % 8;
        }

        /// <summary>
        /// The pivot on the side the direction points to, e.g. Up gives (0.5, 1).
        /// </summary>
        public static Vector2 GetPivotFromDirection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Up: return new Vector2(0.5f, 1f);
                case Direction.Right: return new Vector2(1f, 0.5f);
                case Direction.Down: return new Vector2(0.5f, 0f);
                case Direction.Left: return new Vector2(0f, 0.5f);
                case Direction.UpLeft: return new Vector2(0f, 1f);
                case Direction.UpRight: return new Vector2(1f, 1f);
                case Direction.DownLeft: return new Vector2(0f, 0f);
                case Direction.DownRight: return new Vector2(1f, 0f);
                default: return new Vector2(0.5f, 0.5f);
            }
        }

        /// <summary>
        /// The cell under a screen point in a rect that shows one room, clamped to the room.
        /// </summary>
        public static GridLocation GetPositionFromTouch(Vector3 screenPosition, Camera camera, RectTransform container)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(container, screenPosition, camera, out local);
            Rect rect = container.rect;
            int c = Mathf.FloorToInt((local.x - rect.xMin) / rect.width * 13f);
            int r = Mathf.FloorToInt((local.y - rect.yMin) / rect.height * 13f);
            return new GridLocation(Mathf.Clamp(c, 0, 12), Mathf.Clamp(r, 0, 12));
        }

        /// <summary>
        /// The world position in the canvas plane under the mouse.
        /// </summary>
        public static Vector3 GetPositionInCanvasFromMousePosition(Canvas canvas, Camera camera)
        {
            Vector3 position;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, camera, out position);
            return position;
        }

        /// <summary>
        /// Sizes a scroll content rect to the summed widths of its active children.
        /// </summary>
        public static void ScrollRect_FitContent_Horizontal(RectTransform content)
        {
            content.sizeDelta = new Vector2(ChildrenLength(content, 0), content.sizeDelta.y);
        }

        public static void ScrollRect_FitContent_Vertical(RectTransform content)
        {
            content.sizeDelta = new Vector2(content.sizeDelta.x, ChildrenLength(content, 1));
        }

        static float ChildrenLength(RectTransform content, int axis)
        {
            float length = 0f;
            foreach (Transform child in content)
            {
                if (child.gameObject.activeSelf)
                {
                    length += ((RectTransform)child).rect.size[axis];
                }
            }
            return length;
        }
    }
}
