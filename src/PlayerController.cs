/*
 * Controls one of the two characters while its turn is allowed: it faces the mouse, moves with
 * either of two key sets from Variables, can dash, and fires when loaded. Right-clicking with an
 * empty gun that is not mid-shot calls GameController.PlayerDone, which ends the turn. Allow
 * reloads the character and unfreezes its Rigidbody, and Disallow freezes it. Bullet hits lower
 * health, and reaching zero starts game over, stops input and plays a death animation.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    public GameObject bullet;
    public GameObject[] bulletSpawnPoints;

    public AudioManager audioManager;

    public AudioClip shootSound;
    public AudioClip reloadSound;
    public AudioClip drySound;
    public AudioClip casingSound;
    
    public SpriteRenderer gun;
    public Sprite initSprite;

    public bool isShooting;
    public bool isLoaded;
    public bool canPlay;
    public bool isDashing;
    public bool canDash;

    public float speed;
    public int dashFrameCounter;
    public int dashFrameCount;
    public float dashBoost;

    public Sprite[] sprites;

    public int frameCounter;
    public int frameRate;
    public int frameCount;
    public int bulletCount;
    public int roundCapacity;

    public float healthPoints;
    public float maxHealthPoints;
    public Sprite[] healthHats;
    public SpriteRenderer hat;

    public bool isDead;
    public SpriteRenderer deathRenderer;
    public Sprite[] deathSprites;
    public int deathFrameCounter;
    public int deathFrameCount;

    void Awake() {
        // Every character starts disabled until GameController calls Allow on the one whose turn
        // it is.
        canPlay = false;
        isShooting = false;
        isLoaded = false;
        isDashing = false;
        canDash = true;
        isDead = false;

        frameCounter = 0;
        bulletCount = 0;
        dashFrameCounter = 0;
        
        Variables.SetIfNull(ref frameRate, 7);
        Variables.SetIfNull(ref roundCapacity, 3);
        Variables.SetIfNull(ref speed, 1);
        Variables.SetIfNull(ref dashFrameCount, 7);
        Variables.SetIfNull(ref dashBoost, 2);

        Variables.SetIfNull(ref maxHealthPoints, 4);
        Variables.SetIfNull(ref healthPoints, maxHealthPoints);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(isDead){
            gun.color = Color.clear;
            deathFrameCounter++;
            if (deathFrameCounter > frameRate) {
                deathFrameCount++;
                if(deathFrameCount < deathSprites.Length) {
                    deathRenderer.sprite = deathSprites[deathFrameCount];
                }
                deathFrameCounter = 0;
            }
        }
        else if(canPlay){         
            Vector3 dir = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
            dir.z = 0;
            // Atan2(x, y) measures the angle clockwise from up, and negating it gives Unity's
            // counterclockwise z rotation. With the mouse directly to the right, dir (1,0) gives
            // 90, then -90, so local up faces right.
            float angle = (Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg) * -1;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

            if(canDash && !isDashing && Input.GetKeyDown(Variables.dash)) {
                isDashing = true;
                // The boost is divided back out after dashFrameCount+1 frames, and the dash is
                // available again two seconds after that through AllowDash.
                speed *= dashBoost;
                canDash = false;
            }
            if(isDashing) {
                dashFrameCounter++;
                if (dashFrameCounter > dashFrameCount) {
                    speed *= 1/dashBoost;
                    dashFrameCounter = 0;
                    isDashing = false;
                    Invoke("AllowDash", 2);
                }
            }

            // Translate works in local space by default, so "up" moves toward the mouse and "left"
            // and "right" strafe. Up beats down, and left beats right, when both keys are held.
            if(Input.GetKey(Variables.up_1) || Input.GetKey(Variables.up_2)) {
                transform.Translate(0, Time.deltaTime * speed, 0);
            } else if(Input.GetKey(Variables.down_1) || Input.GetKey(Variables.down_2)) {
                transform.Translate(0, -Time.deltaTime * speed, 0);
            }
            
            if(Input.GetKey(Variables.left_1) || Input.GetKey(Variables.left_2)) {
                transform.Translate(-Time.deltaTime * speed, 0, 0);
            } else if(Input.GetKey(Variables.right_1) || Input.GetKey(Variables.right_2)) {
                transform.Translate(Time.deltaTime * speed, 0, 0);
            }

            if (Input.GetMouseButtonDown(0)) {
                if(!isShooting) { 
                    // isLoaded is set only by Allow and cleared after roundCapacity finished
                    // shots. An empty gun only plays the dry sound.
                    if(isLoaded) {

                        audioManager.Play(shootSound.name);
                        isShooting = true;
                        gun.sprite = sprites[0];
                        foreach (GameObject bulletSpawnPoint in bulletSpawnPoints)
                        {
                            Instantiate(bullet, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
                        }
                    } else {
                        audioManager.Play(drySound.name);
                    }
                }
            }

            if (!isShooting && !isLoaded && Input.GetMouseButtonDown(1)){
                audioManager.Play(reloadSound.name);
                GameObject.Find("GameController").GetComponent<GameController>().PlayerDone(this.gameObject.name);
            }
            
            if (isShooting) {
                frameCounter++;
                if (frameCounter > frameRate) { 
                    frameCount++;
                    if(frameCount >= sprites.Length) {
                        // A shot counts once its animation ends. With roundCapacity 3, the third
                        // finished shot empties the gun, so the right-click turn swap becomes
                        // possible.
                        bulletCount++;
                        if(bulletCount >= roundCapacity) {
                            bulletCount = 0;
                            isLoaded = false;
                            audioManager.Play(casingSound.name);
                        }
                        isShooting = false;
                        gun.sprite = initSprite;
                        frameCount = 0;
                    } else {
                        gun.sprite = sprites[frameCount];
                    }
                    frameCounter = 0;
                }
            }
        }
    }

    public void RefreshHat() {
        // Full health shows the first hat and zero shows the last, using the same integer mapping
        // as the enemy's hat.
        hat.sprite = healthHats[healthHats.Length - (int)((healthHats.Length - 1)*healthPoints/maxHealthPoints) - 1];
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(!isDead){
            if(collision.gameObject.tag == "Bullet") {
                healthPoints--;
                RefreshHat();
                if(healthPoints <= 0) {
                    GameObject.Find("GameController").GetComponent<GameController>().GameOver();
                    isDead = true;
                    canPlay = false;

                    // Keeps the camera on this dead character instead of moving it to the other
                    // one.
                    GameObject.Find("GameController").GetComponent<GameController>().PlaceCamera(this.gameObject.name);
                }
            }
        }
    }

    public void Heal(){
        // Adds one point only while below max, so health is never raised past maxHealthPoints by
        // this call.
        healthPoints += (healthPoints >= maxHealthPoints) ? 0 : 1;
        RefreshHat();
    }

    void OnTriggerEnter2D(Collider2D collider){
        if(collider.gameObject.tag == "Heal") {
            GameObject.Find("GameController").GetComponent<GameController>().OnHealItem();
        }
        if(collider.gameObject.tag == "Points") {
            GameObject.Find("GameController").GetComponent<GameController>().OnPointsItem();
        }
        // Any trigger this character touches is destroyed, whatever its tag.
        Destroy(collider.gameObject);
    }

    public void Allow() {
        isLoaded = true;
        canPlay = true;
        // FreezeRotation lets physics move the active character while the script sets its
        // rotation. FreezeAll stops the waiting character from being pushed.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    public void Disallow() {
        canPlay = false;
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    public void AllowDash() {
        canDash = true;
    }
}
