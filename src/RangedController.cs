using UnityEngine;

public class RangedController : MonoBehaviour
{
    [SerializeField]
    private ShotBufferInfo[] shotBufferInfo;

    [SerializeField]
    private ShotBufferInfo _droopBufferInfo;

    private PlayerController _player;
    private CharacterMovementController2D _movementController;

    private GameplayInput _gameplayInput;

    private float _firingInterval;
    //The range of the ray isn't what determines the firing range, we need to fire a ray that covers the whole level-section horizontally
    public float firingRange = 100;
    private bool _shouldFire;

    private float _shotAnimationDuration = 0.75f;

    private int _elapsedShotFrames;

    //Delay repeat shot input - removes over-sensitive button presses
    //fixes refire making another animation play immediately after finishing
    private float _repeatShotBufferTime;

    private float _intervalExpirationTime;

    private float _animationExpirationTime;
    private bool _shotAnimationPlaying;

    private void Awake()
    {
        _player = GetComponent<PlayerController>();

        _timingInfoLookup = new System.Collections.Generic.Dictionary<GarvaRio.CharacterOption, ShotBufferInfo>(shotBufferInfo.Length);
        foreach (ShotBufferInfo info in shotBufferInfo)
        {
            _timingInfoLookup.Add(info.characterOption, info);
        }
    }

    public void Init(AttackAttributes attributes)
    {
        _movementController = _player.swapController.playerMovement;

        bool isRangedAttack = attributes.type == AttackAttributes.AttackType.Ranged;
        enabled = isRangedAttack;

        //if ranged attack info is not used, stop here
        if (!isRangedAttack)
        {
            return;
        }

        //grab timing info for this character
        ShotBufferInfo timingInfo;
        // Characters missing from the list fall back to the Droopy info or to the default of one
        // frame at one fps, which gives a 1 second interval and a 1 second buffer.
        if (!_timingInfoLookup.TryGetValue(_player.swapController.currentCharacter, out timingInfo))
        {
            timingInfo = _movementController is DroopyController ? _droopBufferInfo : _defaultShotBufferInfo;
        }

        if (_gameplayInput == null)
        {
            _gameplayInput = GameplayInput.Instance;
        }

        //calculate shot frame values based on character's shooting animation
        _firingInterval = timingInfo.firingInterval;
        _repeatShotBufferTime = timingInfo.repeatShotBufferTime;
    }

    [System.Serializable]
    public class ShotBufferInfo
    {
        [SerializeField]
        private GarvaRio.CharacterOption _characterOption;
        [SerializeField]
        private int _clipFrameRate;
        [SerializeField]
        private float _clipFrameCount;
        [SerializeField]
        private float _repeatShotFrameBufferCount;

        public ShotBufferInfo(GarvaRio.CharacterOption character, int frameRate, float frameCount, float frameBufferCount)
        {
            _characterOption = character;
            _clipFrameRate = frameRate;
            _clipFrameCount = frameCount;
            _repeatShotFrameBufferCount = frameBufferCount;
        }

        public GarvaRio.CharacterOption characterOption
        {
            get { return _characterOption; }
        }

        public float firingInterval
        {
            // Clip length in seconds; e.g. 12 frames at 24 fps gives 0.5 s. A frame rate of 0
            // gives infinity.
            get { return _clipFrameCount * (1f / _clipFrameRate); }
        }

        public float repeatShotBufferTime
        {
            // e.g. a 6 frame buffer at 24 fps accepts a press 0.25 s before the next shot is
            // allowed.
            get { return _repeatShotFrameBufferCount * (1f / _clipFrameRate); }
        }
    }

    private System.Collections.Generic.Dictionary<GarvaRio.CharacterOption, ShotBufferInfo> _timingInfoLookup;

    private ShotBufferInfo _defaultShotBufferInfo = new ShotBufferInfo(GarvaRio.CharacterOption.Luke, 1, 1, 1);


    private void Update()
    {
        if (_gameplayInput.AttackPressedThisFrame)
        {
            // If we've pressed the button soon enough to the next shot then buffer.
            if (Time.time >= _intervalExpirationTime - _repeatShotBufferTime)
            {
                _shouldFire = true;
            }
        }

        //fires when we're at the end of the interval since the last shot, handles what button presses are ignored
        if (_shouldFire && Time.time >= _intervalExpirationTime)
        {
            _shouldFire = false;
            FireBolt();
        }
    }

    public void SetShotShouldEnd()
    {
        _movementController.SetShotShouldEnd();
    }

    public void ShotFrameElapsed()
    {
        _elapsedShotFrames++;
        // Shot ends after the second animation-event frame since the last shot; FireBolt resets
        // the count.
        if (_elapsedShotFrames == 2)
        {
            _elapsedShotFrames = 0;
            _movementController.HandleShotEnded();
        }
    }

    private void FireBolt()
    {
        _elapsedShotFrames = 0;
        _intervalExpirationTime = Time.time + _firingInterval;

        //point where we expect to hit, firingRange is just to get things to the end of the sequence
        Transform trans = _player.transform;
        Vector3 endPoint = new Vector3(firingRange * Mathf.Sign(trans.localScale.x), 0, 0) + trans.localPosition;

        //spawn from an offset near the character's gun
        Vector3 boltSpawnOffset = _movementController.attackAttributes.blasterSpawnOffset;

        if (_movementController is DroopyController)
        {
            DroopySerenade bolt = GameplayPool.Instance.SpawnDroopySerenade();
            // The spawn offset's x is mirrored by the facing scale so the bolt leaves from the gun
            // on either side.
            bolt.Fire(base.transform.position + new Vector3(boltSpawnOffset.x * trans.localScale.x, boltSpawnOffset.y, boltSpawnOffset.z), endPoint, _player.characterController.velocity, _movementController.attributes.damage);

            _movementController.HandleShotFired();
        }
        else
        {
            PlayerBlasterBolt bolt = GameplayPool.Instance.SpawnPlayerBolt();
            bolt.Fire(base.transform.position + new Vector3(boltSpawnOffset.x * trans.localScale.x, boltSpawnOffset.y, boltSpawnOffset.z), endPoint, _player.characterController.velocity, _movementController.attributes.damage);

            _movementController.HandleShotFired();
        }
    }
}
