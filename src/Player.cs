using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player current;

    // The cut-off part of the cube falls away as this second cube.
    public Sliceable Piece;
    public GameObject Halo;

    // Units of jump a second of holding, up to MaxJump.
    public float ChargeSpeed = 8f;
    public float MaxJump = 16f;
    public float JumpTime = 0.5f;
    public float JumpHeight = 3f;
    public float HaloTime = 0.5f;

    private Transform _myTransform;
    private Sliceable _sliceable;
    private bool _charging;
    private float _charge;
    private bool _jumping;
    private float _jumpTimer;
    private Vector3 _jumpStart;
    private float _jumpDistance;
    private int _flips;
    private bool _falling;
    private float _fallSpeed;
    private bool _splashed;

    void Awake()
    {
        current = this;
        _myTransform = transform;
        _sliceable = GetComponent<Sliceable>();
    }

    void Start()
    {
        // Wear the chosen cube.
        _sliceable.SetTexture(CubeSelection.current.GetCurrentTexture());
    }

    void Update()
    {
        if (_falling)
        {
            _fallSpeed -= Physics.gravity.y * 2f * Time.deltaTime;
            _myTransform.position = _myTransform.position - new Vector3(0, _fallSpeed * Time.deltaTime, 0);
            return;
        }

        if (_jumping)
        {
            Jump();
            return;
        }

        if (GameManager.current.IsDead() || Input.touchCount != 1)
        {
            return;
        }

        // Touch and hold to charge, release to jump. A touch that began before this cube was
        // ready (the one that pressed Play) is never seen beginning, so it does not jump.
        Touch _touch = Input.GetTouch(0);
        if (_touch.phase == TouchPhase.Began)
        {
            _charging = true;
            _charge = 0;
        }
        if (!_charging)
        {
            return;
        }
        if (_touch.phase == TouchPhase.Ended)
        {
            _charging = false;
            _jumping = true;
            _jumpTimer = 0;
            _jumpStart = _myTransform.position;
            _jumpDistance = Mathf.Min(_charge * ChargeSpeed, MaxJump);
            SoundManager.current.PlayTockSound();
        }
        else
        {
            _charge += Time.deltaTime;
        }
    }

    // Forward and up and down again, turning half a turn about z, so every other landing is upside down.
    void Jump()
    {
        _jumpTimer += Time.deltaTime;
        float t = Mathf.Min(_jumpTimer / JumpTime, 1f);
        _myTransform.position = _jumpStart + new Vector3(_jumpDistance * t, JumpHeight * 4f * t * (1f - t), 0);
        _myTransform.rotation = Quaternion.Euler(0, 0, -180f * (_flips + t));
        if (t >= 1f)
        {
            _jumping = false;
            _flips++;
            Land();
        }
    }

    void Land()
    {
        RaycastHit _hit;
        if (!Physics.Raycast(_myTransform.position, Vector3.down, out _hit) || _hit.collider.tag != "Platform")
        {
            _falling = true;
            return;
        }

        Transform _platform = _hit.collider.transform;
        float _platformLeft = _platform.position.x - _platform.localScale.x / 2f;
        float _platformRight = _platform.position.x + _platform.localScale.x / 2f;
        float _left = _sliceable.GetCurrentPosition() - _sliceable.GetCurrentWidth() / 2f;
        float _right = _sliceable.GetCurrentPosition() + _sliceable.GetCurrentWidth() / 2f;

        // What hangs over the left edge is cut from the left, over the right edge from the right.
        bool _didCut = false;
        if (_left < _platformLeft)
        {
            Cut(_platformLeft - _left, _left);
            _didCut = true;
        }
        if (_right > _platformRight)
        {
            Cut(_platformRight - _right, _platformRight);
            _didCut = true;
        }

        GameManager.current.MoveCamera(_platform.gameObject, _didCut);
    }

    // Slices the cube and drops the cut part, from _from to _from + |_cut|, as the piece.
    void Cut(float _cut, float _from)
    {
        _sliceable.Slice(_cut, false);

        Piece.gameObject.SetActive(true);
        Piece.Reset(_sliceable);
        Piece.SetTexture(_sliceable.texture);
        Piece.Slice(1f - Mathf.Abs(_cut), false);
        Piece.transform.position = new Vector3(_from + Mathf.Abs(_cut) / 2f, _myTransform.position.y, _myTransform.position.z);
        Piece.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    void OnTriggerEnter(Collider other)
    {
        // Into the water: once.
        if (other.tag == "Water" && !_splashed)
        {
            _splashed = true;
            GameManager.current.AddSplash(_myTransform.position);
            GameManager.current.GameOver();
        }
    }

    public void AddHaloEffect()
    {
        Halo.SetActive(true);
        Invoke("HideHalo", HaloTime);
    }

    void HideHalo()
    {
        Halo.SetActive(false);
    }
}
