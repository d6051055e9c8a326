/*
 * Instantiates the boss1 prefab at this spawner's position whenever GameController calls Spawn
 * after enough kills.
 */
using UnityEngine;

public class SpawnBosses : MonoBehaviour
{
    public GameObject boss1;
    
    void Start(){
    }

    void Update(){
        
    }

    public void Spawn(){
        Instantiate(boss1, transform.position, Quaternion.identity);
    }
}
