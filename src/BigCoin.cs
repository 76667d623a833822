/*
 * Tosses its own Rigidbody upward on Start and, once falling back to or below its start height,
 * plays the tock, unlocks a cube at its position through CubeSelection and destroys itself.
 */
using UnityEngine;

public class BigCoin : MonoBehaviour
{
    public float TossForce = 500f;

    private Rigidbody _rigidbody;
    private float _startY;
    private bool _landed;

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _startY = transform.position.y;
        _rigidbody.AddForce(0, TossForce, 0);
    }

    void Update()
    {
        // Back down where it was tossed from: the coin has landed.
        if (!_landed && _rigidbody.velocity.y < 0 && transform.position.y <= _startY)
        {
            _landed = true;
            SoundManager.current.PlayTockSound();
            CubeSelection.current.UnlockCube(transform.position);
            Destroy(gameObject);
        }
    }
}
