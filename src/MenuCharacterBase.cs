using UnityEngine;

// The menu's 3D character: a drag turns it about its vertical axis; while rotation is enabled
// (no finger on it) it eases back to the angle it was shown at.
public class MenuCharacterBase : MonoBehaviour
{
    public float dragSpeed = 0.5f;
    public float returnSpeed = 4f;

    private bool _rotation = true;
    private float _rest;
    private float _yaw;

    protected virtual void Awake()
    {
        _rest = _yaw = transform.localEulerAngles.y;
    }

    public void EnableRotation(bool enable)
    {
        _rotation = enable;
    }

    public void SetRotation(Vector2 drag)
    {
        _yaw -= drag.x * dragSpeed;
        ApplyYaw();
    }

    protected virtual void Update()
    {
        if (!_rotation || _yaw == _rest) return;
        _yaw = Mathf.Abs(_yaw - _rest) < 0.1f ? _rest : Mathf.Lerp(_yaw, _rest, returnSpeed * Time.deltaTime);
        ApplyYaw();
    }

    void ApplyYaw()
    {
        Vector3 e = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(e.x, _yaw, e.z);
    }
}
