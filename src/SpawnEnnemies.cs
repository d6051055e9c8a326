/*
 * Instantiates ennemy1 at this object's position every spawnRate seconds, starting five seconds
 * after Start.
 */
using UnityEngine;

public class SpawnEnnemies : MonoBehaviour
{
    public GameObject ennemy1;
    public float spawnRate;
    void Start(){
        Variables.SetIfNull(ref spawnRate, 10);
        InvokeRepeating("SpawnEnnemy1", 5f, spawnRate);
    }

    void Update(){

    }

    void SpawnEnnemy1() {
        Instantiate(ennemy1, transform.position, Quaternion.identity);
    }
}
