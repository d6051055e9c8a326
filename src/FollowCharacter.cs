/*
 * Moves the camera toward its assigned character every frame and keeps it at a fixed z depth.
 */
using UnityEngine;

public class FollowCharacter : MonoBehaviour
{

    public GameObject character;
    public float followSpeed;
    public float hightOffset;

    void Start() {
        Variables.SetIfNull(ref followSpeed, 1);
        Variables.SetIfNull(ref hightOffset, -10);
    }
    
    // Update is called once per frame
    void Update()
    {
        // Each step is the remaining offset times deltaTime times followSpeed, so the camera slows
        // as it closes in. For example, an offset of 4 with speed 1 at 1/30 s moves about 0.13.
        transform.Translate((character.transform.position - transform.position) * Time.deltaTime * followSpeed);
        // Overwriting z afterwards keeps the camera at hightOffset whatever the character's z is.
        transform.position = new Vector3(transform.position.x, transform.position.y, hightOffset);
    }

    public void SetCharacter(GameObject target) {
        character = target;
    }
}
