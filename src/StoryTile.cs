/*
 * Runs a story tile whose WhiteData config sets its role. As a checkpoint it saves inventory and
 * map state and records its position when the player enters its trigger; as an end flag it ends
 * the game. While spawned, two repeating invokes run every half second. One colors the pooled
 * checkpoint particles green for the last checkpoint and blue for the others. The other checks a
 * 2-unit circle for the player, then spawns or drops a speech indicator. The static
 * StoryTilesInRange list is shared by all story tiles and keeps the talk button on while any of
 * them is near the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GarvaRio;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public sealed class StoryTile : Tile
{
    [HideInInspector]
    public WhiteData conf;
    public const float ZoomInTarget = 40f;

    /// <summary>
    /// Shared by every story tile: each adds itself when the player comes into range and removes
    /// itself on leaving or despawning, and the count decides the talk button.
    /// </summary>
    public static List<StoryTile> StoryTilesInRange = new List<StoryTile>(8);
    public const string AwaitingModerationText = "Text awaiting moderation.";
    
    private CheckpointEffect _particleEffect;
    private ParticleSystem _particles;
 
    private Vector2 tilePosition;
    private SpeechIndicator indicator;
    private Sequence _checkpointTweenSequence;
    private GameplayController _gameplayController;

    private Transform _checkpointMessageTransform;
    private Coroutine _checkpointAnimRoutine;

    StoryTileRenderer _storyTileRenderer;

    public override void Despawn()
    {
        // Invokes are cancelled by method name, so these strings must match the ones given to
        // InvokeRepeating in PrepareSpawn.
        CancelInvoke("updateParticles");
        CancelInvoke("checkForPlayer");
        killCheckpointMessageAnimation();
        // Drops only this tile's in-range entry; the others stay while the player is near them.
        StoryTilesInRange.Remove(this);
        GameplayPool.Instance.DespawnCheckpointEffect(_particleEffect);
        TilePool.Instance.Despawn<StoryTile>(this, TilePool.StoryPool);
    }

    public override void PrepareSpawn()
    {
        base.PrepareSpawn();
        _storyTileRenderer = renderer as StoryTileRenderer;
        // The pooled effect must exist before the renderer is given its particles and shape
        // module.
        setUpParticles();
        _storyTileRenderer.particles = _particles;
        _storyTileRenderer.shape = _particles.shape;
            
        // Both checks start at once and repeat every 0.5 seconds until Despawn cancels them.
        InvokeRepeating("updateParticles", 0f, 0.5f);
        InvokeRepeating("checkForPlayer", 0f, 0.5f);
    }

    public override void EarlyAwake()
    {
        base.EarlyAwake();
        
        _gameplayController = GameplayController.Instance;
        _checkpointMessageTransform = _gameplayController.checkpointMessageTransform;

        renderer.transform.localScale = new Vector3(_TileScale, _TileScale, _TileScale);
        // Key compared with lastCheckpoint, starting 6 units right of the local position;
        // OnTriggerEnter2D replaces it with the world position before it is saved.
        tilePosition = new Vector2(transform.localPosition.x + 6, transform.localPosition.y);
    }

    void setUpParticles()
    {
        _particleEffect = GameplayPool.Instance.SpawnCheckpointEffect();
        _particles = _particleEffect.GetParticles();
        _particleEffect.transform.SetParent(renderer.transform);
        // Places the effect at the renderer's origin, 3 units along local z, and resets its scale
        // after parenting.
        _particleEffect.transform.localPosition = new Vector3(0f, 0f, 3f);
        _particleEffect.transform.localScale = Vector3.one;
    }

    void updateParticles()
    {
        // The config is read again on each tick, so particles only start once the data holds a
        // checkpoint config.
        conf = (WhiteData)data.config;
        if (conf != null)
        {
            if (_particles != null)
            {
                if (conf.behavior == StoryBehavior.Checkpoint)
                {
                    ParticleSystem.MainModule settings = _particles.main;
                    // Green marks the checkpoint the player reached last, found by exact Vector2
                    // equality; every other checkpoint shows blue.
                    if (tilePosition == GameplayController.Instance.lastCheckpoint)
                    {
                        settings.startColor = ColorUtilities.blockRGB[BlockColor.Green];
                    }
                    else
                    {
                        settings.startColor = ColorUtilities.blockRGB[BlockColor.Blue];
                    }
                    if (!_particles.isPlaying)
                    {
                        _particles.Play();
                    }
                }
            }
        }
    }

    void checkForPlayer(){
        // The mask 1 << LayerManager.Player keeps only the player layer, so other colliders within
        // 2 units are ignored.
        Collider2D[] players = Physics2D.OverlapCircleAll ( transform.position, 2f,1<<LayerManager.Player);
        // The indicator also acts as this tile's in-range flag. Spawning it adds the tile to the
        // shared list; losing the player despawns it, removes the tile and closes the story panel.
        if(indicator == null && players.Length > 0){
            indicator = SpeechIndicatorPool.Instance.Spawn();
            indicator.Init(transform);
            StoryTilesInRange.Add(this);
        } else if(indicator != null && players.Length == 0){
            indicator.Despawn();
            indicator = null;
            StoryTilesInRange.Remove(this);
            OverlayController.Instance.ToggleStoryPanel(ActiveState.OFF);
        }
        
        // Checked on every tick, so the talk button stays on while any story tile has the player
        // in range.
        if(StoryTilesInRange.Count > 0){
            GameDepsController.Instance.ToggleTalkButton(ActiveState.ON);
        } else{
            GameDepsController.Instance.ToggleTalkButton(ActiveState.OFF);
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Only the hero reaches a checkpoint or the end flag, as it alone takes coins and power-ups.
        if (col.gameObject.layer != LayerManager.Player)
            return;
        conf = (WhiteData)data.config;
        if(conf != null){
            if(conf.behavior == StoryBehavior.Checkpoint){
                // The world position is stored so the saved checkpoint and the particle color
                // check use the same value.
                this.tilePosition = this.gameObject.transform.position;
                triggerCheckpointMessage();
            } else if(conf.behavior == StoryBehavior.EndFlag){
                GameplayController.Instance.EndCurrentGame();
            }
        }
    }
    public void OnTriggerExit2D(Collider2D col)
    {

    }

    public void ShowText()
    {
        // Expects the player to be in range, because the indicator hidden here is only spawned by
        // checkForPlayer while the player is near.
        OverlayController.Instance.ToggleStoryPanel(ActiveState.ON, this);
        indicator.Hide();
    }

    void triggerCheckpointMessage()
    {
        // Starting at zero scale lets the sequence grow the message from nothing.
        _checkpointMessageTransform.localScale = Vector3.zero;
        _checkpointAnimRoutine = StartCoroutine(animateCheckpoint());
        // Saves inventory and map state before recording this position both in the gameplay
        // controller and in PrefsManager.
        _gameplayController.player.inventory.Save();
        _gameplayController.SaveMapState();
        
        _gameplayController.lastCheckpoint = tilePosition;
        PrefsManager.Instance.currentCheckpoint = tilePosition;
    }

    void killCheckpointMessageAnimation()
    {
        if(_checkpointAnimRoutine != null)
        {
            if(_checkpointTweenSequence != null)
            {
                // Kill(false) stops the sequence without completing it, so the message keeps
                // whatever scale it had at that moment.
                _checkpointTweenSequence.Kill(false);
            }
            StopCoroutine(_checkpointAnimRoutine);
        }
    }

    IEnumerator animateCheckpoint()
    {
        _checkpointTweenSequence = DOTween.Sequence();
        Tween scaleUp = _checkpointMessageTransform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
        Tween punch = _checkpointMessageTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f, 5, 0f);

        _checkpointTweenSequence.Append(scaleUp);
        _checkpointTweenSequence.Append(punch);
        // The message grows to full size in 0.1 s, punches by 0.3 over 0.5 s, then shrinks to zero
        // in 0.5 s, about 1.1 s in all.
        _checkpointTweenSequence.Append(_checkpointMessageTransform.DOScale(new Vector3(0f, 0f, 0f), 0.5f));

        _checkpointTweenSequence.Play();
        yield return _checkpointTweenSequence.WaitForCompletion();
        // Cleared so that killCheckpointMessageAnimation does not try to kill a sequence that has
        // finished.
        _checkpointTweenSequence = null;
    }

    bool CheckPointSame()
    {
        return _gameplayController.lastCheckpoint == tilePosition;
    }
}
