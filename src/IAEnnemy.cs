/*
 * An enemy that each frame faces the nearer of the two characters. On timers it steps in a random
 * direction biased toward the current player and the map centre, and it fires when its target is
 * within aimDistance. Start launches the Shoot and Move timers, and Update plays the gun animation
 * and applies the movement steps Move prepared. Bullet hits lower health and swap the hat sprite.
 * At zero the enemy reports its reward, stops acting, plays a death animation, leaves blood after
 * one second and removes itself after despawnTime.
 */
using UnityEngine;

public class IAEnnemy : MonoBehaviour
{

    public GameObject bullet;
    public GameObject[] bulletSpawnPoints;

    public AudioManager audioManager;

    public AudioClip shootSound;
    public AudioClip reloadSound;
    
    public SpriteRenderer[] guns;
    public Sprite initSprite;

    public bool isShooting;
    public bool canPlay;
    public bool isMoving;

    public float moveFrequency;
    public float speed;
    public float angle;
    public float x_dir;
    public float y_dir;
    public int moveFrameCount;
    public int moveFrameCounter;

    public float shootFrequency;

    public Sprite[] sprites;

    public int frameCounter;
    public int frameRate;
    public int frameCount;

    public GameObject character1;
    public GameObject character2;
    public GameObject target;

    public float aimDistance;
    public float deviation;

    public SpriteRenderer deathRenderer;
    public Sprite[] deathSprites;
    public int deathFrameCounter;
    public int deathFrameCount;
    public GameObject bloodPool;
    public float despawnTime; 
    
    public float healthPoints;
    public float maxHealthPoints;
    public Sprite[] healthHats;
    public SpriteRenderer hat;

    public bool isDead;
    float reward;
    public GameObject dropItem;

    void Awake() {
        canPlay = true;
        isShooting = false;
        isMoving = false;

        Variables.SetIfNull(ref frameRate, 7);
        Variables.SetIfNull(ref speed, 1);
        
        Variables.SetIfNull(ref moveFrameCount, 7);
        Variables.SetIfNull(ref moveFrequency, 3);
        // The random extra period keeps enemies spawned together from moving and shooting in step.
        moveFrequency += Random.Range(0f, 0.5f);
        Variables.SetIfNull(ref shootFrequency, 2);
        shootFrequency += Random.Range(0f, 0.5f);
        
        Variables.SetIfNull(ref aimDistance, 10);
        Variables.SetIfNull(ref deviation, 5);

        Variables.SetIfNull(ref despawnTime, 60);

        Variables.SetIfNull(ref maxHealthPoints, 1);
        Variables.SetIfNull(ref healthPoints, maxHealthPoints);
        Variables.SetIfNull(ref reward, 10);
        // The integer overload returns 0 to 98, so the reward gains between 0.00 and 0.98.
        reward += Random.Range(0, 99)/100f;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        character1 = GameObject.Find("GameController").GetComponent<GameController>().character1;
        character2 = GameObject.Find("GameController").GetComponent<GameController>().character2;

        // Shoot reads target, which Update sets every frame. Its first call comes two seconds in,
        // after Update has already run.
        InvokeRepeating("Shoot", 2, shootFrequency);
        InvokeRepeating("Move", 1, moveFrequency);
    }

    // Update is called once per frame
    void Update()
    {
        if(canPlay){
            GetNearest();

            float angleToPosition = AngleBetweenTwoPoints(transform.position, target.transform.position);

            // Atan2 of self minus target gives the direction from target to self. Adding 90
            // degrees makes local up, the axis the bullets travel along, point at the target.
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleToPosition + 90));

            if (isShooting) {
                frameCounter++;
                // Each sprite stays for frameRate+1 updates. After the last one the guns return to
                // initSprite and the reload sound plays, which ends the shot and lets Shoot fire
                // again.
                if (frameCounter > frameRate) { 
                    frameCount++;
                    if(frameCount >= sprites.Length) {
                        isShooting = false;
                        foreach (SpriteRenderer gun in guns)
                        {
                            gun.sprite = initSprite;
                        }
                        frameCount = 0;
                        audioManager.Play(reloadSound.name);
                    } else {
                        foreach (SpriteRenderer gun in guns)
                        {
                            gun.sprite = sprites[frameCount];
                        }
                    }
                    frameCounter = 0;
                }
            }

            if (isMoving){
                // x_dir and y_dir were scaled by deltaTime when Move ran. The same step is reused
                // for moveFrameCount+1 frames, in world space like the pulls it comes from.
                transform.position += new Vector3(x_dir, y_dir, 0);

                moveFrameCounter++;
                // With moveFrameCount 7, the step is applied for 8 frames before the enemy waits
                // for the next Move.
                if (moveFrameCounter > moveFrameCount) {
                    moveFrameCounter = 0;
                    isMoving = false;
                }
            }
        } else {
            // When dead, the guns are hidden and the death sprites advance until the last one
            // stays on screen.
            foreach (SpriteRenderer gun in guns)
            {
                gun.color = Color.clear;
            }
            deathFrameCounter++;
            if (deathFrameCounter > frameRate) { 
                deathFrameCount++;
                if(deathFrameCount < deathSprites.Length) {
                    deathRenderer.sprite = deathSprites[deathFrameCount];
                }
                deathFrameCounter = 0;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(canPlay){
            if(collision.gameObject.tag == "Bullet") {
                healthPoints--;
                RefreshHat();
                if(healthPoints <= 0) {
                    GameObject.Find("GameController").GetComponent<GameController>().IncreaseKillCount(reward);
                    // Clearing canPlay stops Update, Shoot and later hits from acting, so the kill
                    // is reported only once.
                    canPlay = false;
                    Invoke("SpawnBlood", 1);
                    Invoke("Despawn", despawnTime);
                    if (dropItem != null){
                        Instantiate(dropItem, transform.position + new Vector3(0, -1, 0), Quaternion.identity);
                    }
                }
            }
        }
    }

    public void RefreshHat() {
        // Full health maps to the first hat and zero to the last. For example, with 5 hats, max 4
        // and health 2, (4*2/4)=2 gives index 5-2-1=2.
        hat.sprite = healthHats[healthHats.Length - (int)((healthHats.Length - 1)*healthPoints/maxHealthPoints) - 1];
    }

    void SpawnBlood(){
        Instantiate(bloodPool, transform.position + new Vector3(Random.Range(0f, 0.5f), Random.Range(0f, 0.5f), 0), Quaternion.identity);
    }

    void Move() {
        GameObject currentCharacter = GameObject.Find("GameController").GetComponent<GameController>().CurrentPlayer();
        Vector3 mapCenter = new Vector3(0, 0, 0);
        angle = Random.Range(0, 2f * Mathf.PI);
        Vector3 currentPull = (currentCharacter.transform.position - transform.position);
        Vector3 mapPull = (mapCenter - transform.position);

        // Each pull is scaled by a random fraction of its length before the two are added, and
        // normalizing keeps only the resulting direction.
        var sum = Vector3.Normalize(randomInVector(currentPull) + randomInVector(mapPull));

        // deltaTime here is the frame time at the moment Move was invoked, and Update reuses this
        // step unchanged.
        x_dir = Time.deltaTime * sum.x * speed;
        y_dir = Time.deltaTime * sum.y * speed;

        isMoving = true;
    }

    Vector3 randomInVector(Vector3 v){
        return v * Random.Range(0, v.magnitude) / v.magnitude;
    }

    void Despawn(){
        Destroy(this.gameObject);
    }

    void Shoot(){
        if(canPlay){
            if (!isShooting) {
                if ((transform.position - target.transform.position).magnitude < aimDistance) {
                    audioManager.Play(shootSound.name);
                    isShooting = true;
                    foreach (SpriteRenderer gun in guns)
                    {
                        gun.sprite = sprites[0];
                    }
                    foreach (GameObject bulletSpawnPoint in bulletSpawnPoints)
                    {
                        // Each bullet turns a random 0 to deviation degrees from its spawn point's
                        // rotation, always to the same side.
                        Instantiate(bullet, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation * Quaternion.Euler(0, 0, Random.Range(0, deviation)));
                    }
                }
            }
        }
    }

    private float AngleBetweenTwoPoints(Vector3 a, Vector3 b) {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }

    void GetNearest() {
        float dist1 = (transform.position - character1.transform.position).magnitude;
        float dist2 = (transform.position - character2.transform.position).magnitude;

        // When the distances are equal, character2 becomes the target.
        target = (dist1 < dist2) ? character1 : character2;
    }
}
