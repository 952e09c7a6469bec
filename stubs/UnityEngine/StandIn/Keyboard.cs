// The stand-in's keyboard and joystick: keys pressed and released into Input, text typed into the selected input field.
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Keyboard
    {
        public static void Press(KeyCode key) => Input.SetKey(key, true);
        public static void Release(KeyCode key) => Input.SetKey(key, false);

        // Press, the frames for seconds, release (seen as up in the next frame).
        public static void Hold(KeyCode key, float seconds)
        {
            Press(key);
            Player.Run(seconds);
            Release(key);
        }

        // Types into the focused input field that EventSystem.current has selected; false when there is none.
        public static bool Type(string text)
        {
            GameObject selected = EventSystem.current?.currentSelectedGameObject;
            InputFieldBase field = selected != null ? selected.GetComponent<InputFieldBase>() : null;
            if (field == null || !field.Focused)
            {
                Debug.LogWarning("Keyboard.Type: no input field has the focus");
                return false;
            }
            foreach (char c in text)
                if (field.Focused) field.Key(c);
            return true;
        }

        // A joystick by the name its driver reports (null disconnects), and its analog axes (-1..1).
        public static void Joystick(string name)
        {
            Input.joysticks.Clear();
            if (!string.IsNullOrEmpty(name)) Input.joysticks.Add(name);
        }

        public static void SetAxis(string axisName, float value) => Input.analog[axisName] = Mathf.Clamp(value, -1f, 1f);
    }
}
