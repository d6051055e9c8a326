/*
 * Moves the bullet along its local up axis at speed units per second and destroys it on any 2D
 * collision.
 */
using UnityEngine;

public class BulletMove : MonoBehaviour
{
    public float speed;

    void Start() {
        Variables.SetIfNull(ref speed, 10);
    }
    
    // Update is called once per frame
    void Update()
    {
        transform.Translate(0, Time.deltaTime * speed, 0);
    }

    void OnCollisionEnter2D(){
        Destroy(this.gameObject);
    }
}
