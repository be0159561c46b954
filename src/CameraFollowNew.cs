using UnityEngine;

/// <summary>
/// 战斗相机：跟随角色与震屏
/// </summary>
public class CameraFollowNew : MonoBehaviour
{
    public static CameraFollowNew Instance;

    private float height;
    private float shakeTime;

    void Awake()
    {
        Instance = this;
        height = transform.position.y;
    }

    /// <summary>
    /// Follows the hero in play along x; shakes while a shake lasts.
    /// </summary>
    void LateUpdate()
    {
        if (PlayerControllerBase.curPlayer == null)
        {
            return;
        }
        shakeTime -= Time.deltaTime;
        float shake = shakeTime > 0 ? Random.Range(-0.1f, 0.1f) : 0;
        transform.position = new Vector3(PlayerControllerBase.curPlayer.transform.position.x + shake, height + shake, transform.position.z);
    }

    /// <summary>
    /// Shakes the camera for half a second.
    /// </summary>
    public void Shake()
    {
        shakeTime = 0.5f;
    }
}
