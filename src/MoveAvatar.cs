using UnityEngine;
using Beltera;

/// <summary>
/// The player's avatar on the map; during a boot session it walks where the joystick points.
/// </summary>
public class MoveAvatar : MonoBehaviour {

    /// <summary>
    /// Metres per second.
    /// </summary>
    const float Speed = 10f;

    Vector3 startPos;
    Vector3 direction;
    bool canFreeMove;
    bool controlled;

    void Start() {
        GameManger.Instance.PlaceMapNpcs(transform.position);
    }

    void Update() {
        if (canFreeMove && controlled) {
            transform.position += direction * Speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Remembers where the avatar stands and allows moving.
    /// </summary>
    public void SetCanFreeMove() {
        startPos = transform.position;
        canFreeMove = true;
    }

    public void JoyStickBegin() {
        controlled = true;
    }

    public void JoystickMoving(Vector3 dir) {
        direction = dir;
    }

    public void JoyStickEnd() {
        controlled = false;
    }

    /// <summary>
    /// Ends free move and puts the avatar back where it started.
    /// </summary>
    public void GoBack() {
        canFreeMove = false;
        controlled = false;
        transform.position = startPos;
        GameManger.Instance.State = GameState.Normal;
    }
}
