/*
 * A map cell that keeps a board-sized array of block colours, its grid location, the locations
 * around it, and blank and active flags. Awake allocates the colour array. Init then links the
 * tile to a visualizer and takes that visualizer's shine, resets the tile and works out its
 * neighbours. Activating the tile or changing the zoom either moves the shared shine onto this
 * tile or rebuilds enemies through the controller's enemy container. Detail textures are written
 * straight into the detail image's sprite through TextureUtils.
 */
using GarvaRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameBuilder {
  public class MapTile : MonoBehaviour {

    [Header("Data")]
    public byte[] blockColors;
    public List<GridLocation> neighbors;
    public GridLocation gridLocation;
    public bool isBlank = true;
    public bool isActive;

    [Header("UI - This will be replaced w/ game engine")]
    public Image uiDetailedImage;

    [HideInInspector]
    public MapVisualizer controller;
    [HideInInspector]
    public RectTransform rect;

    [HideInInspector]
    public UIBoard uiBoard;

    [HideInInspector]
    public Shine shine;
    public enum View {

      Simple,
      Detail
    }
    [HideInInspector]
    public Vector3 targetScale = Vector3.one;
    private void Awake() {

      this.rect = transform as RectTransform;
      this.uiBoard = this.GetComponentInChildren<UIBoard>();
      // Reset loops over exactly this many entries, so the two sizes must stay equal.
      this.blockColors = new byte[Consts.PIXELS_PER_BOARD];
    }

    public void Reset(bool applyTextureChanges) {
      this.ResetDetailSprite(applyTextureChanges);

      // Every block colour goes back to Blank, so the loop must cover the same entries Awake
      // allocated. Fewer leaves stale colours and more throws.
      for (int i = 0; i < Consts.PIXELS_PER_BOARD; i++) {
        this.blockColors[i] = (byte)BlockColor.Blank;
      }
      DeActivate();
      isBlank = true;
    }

    private void ResetDetailSprite(bool applyTextureChanges) {
      TextureUtils.ResetSpriteFromLevelToBlank(this.uiDetailedImage.sprite, applyTextureChanges);
    }

    public void Init(GridLocation loc, UnityEngine.Sprite sprite, MapVisualizer visualizer) {

      this.controller = visualizer;
      // This must be set before Reset on the next lines, because Reset calls DeActivate, which
      // writes to shine.
      this.shine = controller.shine;
      this.gridLocation = loc;
      this.uiDetailedImage.sprite = sprite;
      Reset(false);
      this.calculateNeighbors();
    }

    /// <summary>
    /// Collects up to eight adjacent cells and keeps both coordinates within 0 to 13. An inner cell
    /// gets all eight. A corner gets fewer: for example, (0,0) gets only (1,0), (0,1) and (1,1).
    /// </summary>
    private void calculateNeighbors() {
      this.neighbors = new List<GridLocation>();

      if (gridLocation.c != 0 && gridLocation.r != 0) {
        neighbors.Add(new GridLocation(gridLocation.c - 1, gridLocation.r - 1));
      }

      if (gridLocation.c != 0 && gridLocation.r < 13) {
        neighbors.Add(new GridLocation(gridLocation.c - 1, gridLocation.r + 1));
      }

      if (gridLocation.c != 0) {
        neighbors.Add(new GridLocation(gridLocation.c - 1, gridLocation.r));
      }
      if (gridLocation.c < 13) {
        neighbors.Add(new GridLocation(gridLocation.c + 1, gridLocation.r));
      }

      if (gridLocation.r < 13) {
        neighbors.Add(new GridLocation(gridLocation.c, gridLocation.r + 1));
      }

      if (gridLocation.c < 13 && gridLocation.r < 13) {
        neighbors.Add(new GridLocation(gridLocation.c + 1, gridLocation.r + 1));
      }

      if (gridLocation.c < 13 && gridLocation.r != 0) {
        neighbors.Add(new GridLocation(gridLocation.c + 1, gridLocation.r - 1));
      }

      if (gridLocation.r != 0) {
        neighbors.Add(new GridLocation(gridLocation.c, gridLocation.r - 1));
      }
    }

    public void SetDetailTexture() {
      var g = controller.buildManager.game;
      Level l = null;
      // On a miss, TryGetValue leaves l as null, which the next check catches.
      g.levels.TryGetValue(this.gridLocation, out l);

      if (l == null) {
        Debug.LogWarning("No level found at current map tile. Can't set detail texture.");
        return;
      }
      TextureUtils.SetSpriteFromLevel(l, this.uiDetailedImage.sprite, true);
    }
    public void SetProjectAtLocation(GridLocation loc, Project p) {
      var level = this.controller.buildManager.GetCurrentLevel();
      // Writes the project into the current level and into this tile's sprite in one call, with
      // texture changes applied at once.
      TextureUtils.SetProjectInLevel(loc.c, loc.r, level, p, this.uiDetailedImage.sprite, true);
    }
    public void SetTexture(byte[] colors) {
      isBlank = false;

      // Cloning means later changes to the caller's array don't reach this tile.
      this.blockColors = (byte[])colors.Clone();
    }

    public void Activate() {
      this.isActive = true;

      // Only the no-zoom view moves the shared shine here. The active zoom rebuilds enemies
      // instead, and any other zoom only sets isActive.
      if (this.controller.currentZoom == this.controller.zoomLevels[MapVisualizer.ZOOM_NONE]) {
        this.shine.Move(this);
        this.shine.shouldAnimate = true;
      }

      if (this.controller.currentZoom == this.controller.zoomLevels[MapVisualizer.ZOOM_ACTIVE]) {
        this.SetupEnemies();
      }
    }

    public void DeActivate() {
      this.isActive = false;
      this.shine.shouldAnimate = false;
    }

    public void DumpEnemies() {
      controller.enemyContainer.ResetTiles();
    }

    public void RemoveEnemyAtLocation(GridLocation loc) {
      controller.enemyContainer.RemoveEnemyAtLocation(loc);
    }

    public void SetupEnemies() {

      // Clears earlier enemies first, so leaving the active zoom and coming back doesn't stack
      // duplicates.
      this.DumpEnemies();

      Level l;
      // The level is looked up by the build manager's current room, not by this tile's location.
      if (!this.controller.buildManager.game.levels.TryGetValue(this.controller.buildManager.currentRoom, out l)) {
        Debug.Log("<color=yellow> WARNING : No level at " + this.gridLocation + ", cannot setup enemies.</color>");

        return;
      }

      List<GridLocation> usedLocations = new List<GridLocation>();

      foreach (var item in l.deco) {
        // Only deco entries of type Enemy are placed. Each one also needs an entry in the enemy
        // stills lookup.
        if (item.Value.type != ProjectType.Enemy) { continue; }
        usedLocations.Add(item.Key);

        controller.enemyContainer.SetEnemyAtLocation(item.Key, item.Value, EnemyStills.Instance.lookupByEnemyId[item.Value.id]);
      }
    }

    public void SetTargetScale(Vector3 scale) {
      this.targetScale = scale;
      // Applies the scale at once as well, and ScaleUp later goes back to this stored value.
      this.rect.localScale = this.targetScale;
    }

    public void ScaleDown() {
      // Shrinks every axis to 90% of the target scale. For example, a target of (2,2,1) becomes
      // (1.8,1.8,0.9).
      this.rect.localScale = new Vector3(this.targetScale.x * .9f, this.targetScale.y * .9f, this.targetScale.z * .9f);
    }

    public void ScaleUp() {
      rect.localScale = this.targetScale;
    }

    public void HandleZoom(int zoom) {
      // Inactive tiles ignore zoom changes, so only the active tile moves the shine or handles
      // enemies.
      if (!this.isActive) { return; }
      switch (zoom) {
        case MapVisualizer.ZOOM_NONE:
          this.DumpEnemies();
          this.shine.Move(this);
          this.shine.shouldAnimate = true;

          break;
        case MapVisualizer.ZOOM_DEFAULT:
          this.shine.shouldAnimate = false;
          break;
        case MapVisualizer.ZOOM_ACTIVE:
          this.SetupEnemies();
          this.shine.shouldAnimate = false;
          break;
      }
    }
  }
}
