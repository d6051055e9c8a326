/*
 * Fills two rectangles with grids of randomly chosen prefabs when the scene starts, then drops a
 * points item every 45 seconds, starting after 30. Two characters take turns: PlayerDone passes
 * control to the other character and points the camera at it, and CurrentPlayer reports whose turn
 * it is from canPlay1. Kills add money, and every bossCount kills spawn a boss at a random
 * spawner. GameOver waits two seconds, hands earnedMoney to ScoreManager and loads the GameOver
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{

    public GameObject character1;
    public GameObject character2;

    public GameObject mainCamera;

    public bool canPlay1;
    public bool canPlay2;
    public bool isGameOver;

    public float earnedMoney;

    public RandomObject[] randomObjects;
    public GameObject topLeft;
    public GameObject bottomRight;
    public int objectQuantity;
    public float chanceOfNothing;
    public float totalChance;
    public float diff_x;
    public float diff_y;

    public GameObject pointItem;

    public RandomObject[] randomShit;
    public GameObject shitTopLeft;
    public GameObject shitBottomRight;
    public int shitQuantity;
    public float shitChanceOfNothing;
    public float shitTotalChance;
    public float shit_diff_x;
    public float shit_diff_y;

    public int killedEnnemies;
    public int bossCount;
    public GameObject[] bossSpawners;

    void Awake() {
        // PlayerController and IAEnnemy animate by counting frames, so their animation speed
        // depends on this frame rate.
        Application.targetFrameRate = 30;
        isGameOver = false;
        // SpawnObjects sets diff_x and diff_y here, and SpawnPointsItem reuses them later to
        // choose a random position.
        SpawnObjects();
        SpawnRandomShit();
        InvokeRepeating("SpawnPointsItem", 30, 45);
    }

    // Start is called before the first frame update
    void Start()
    {
        Variables.SetIfNull(ref bossCount, 20);
        // Character1 gets the first turn, while Disallow freezes character2's Rigidbody until
        // PlayerDone swaps them.
        canPlay1 = true;
        canPlay2 = false;
        character1.GetComponent<PlayerController>().Allow();
        mainCamera.GetComponent<FollowCharacter>().SetCharacter(character1);
        character2.GetComponent<PlayerController>().Disallow();
    }

    public void OnHealItem() {
        character1.GetComponent<PlayerController>().Heal();
        character2.GetComponent<PlayerController>().Heal();
    }

    public void OnPointsItem() {
        earnedMoney+=100;
    }

    public void IncreaseKillCount(float reward, int count = 1) {
        if (!isGameOver){
            killedEnnemies+=count;
            earnedMoney += reward;
            // With bossCount 20, the 20th kill resets the counter and spawns one boss. A count
            // above 1 that passes the threshold loses its excess to the reset.
            if (killedEnnemies >= bossCount){
                killedEnnemies = 0;
                bossSpawners[Random.Range(0, bossSpawners.Length)].GetComponent<SpawnBosses>().Spawn();
            }
        }
    }

    void SpawnRandomShit() {
        Variables.SetIfNull(ref shitQuantity, 10);
        Variables.SetIfNull(ref shitChanceOfNothing, 1);

        shit_diff_x = shitBottomRight.transform.position.x - shitTopLeft.transform.position.x;
        shit_diff_y = shitTopLeft.transform.position.y - shitBottomRight.transform.position.y;
        // Cells are spaced width divided by quantity apart, starting at shitTopLeft. For example,
        // width 20 with 10 cells gives columns at offsets 0 through 18, so no cell lands on
        // shitBottomRight itself.
        float step_x = shit_diff_x / shitQuantity;
        float step_y = shit_diff_y / shitQuantity;

        float total = 0;
        // After the ascending sort, each spawnRange is the running total of chances up to and
        // including that entry. Chances 1 and 3 give ranges 1 and 4, with a total of 4.
        System.Array.Sort(randomShit, 0, randomShit.Length, Helper.SortSpawnChanceAscending());
        for(int i=0; i<randomShit.Length; i++){
            randomShit[i].spawnRange = randomShit[i].spawnChance + total;
            total += randomShit[i].spawnChance;
        }
        // This scales the chance of an empty cell by the total. With a factor of 1 and a total of
        // 4, rnd falls in 0 to 8 and spawns something only when it is 4 or less, which is about
        // half the time.
        shitChanceOfNothing *= total;

        for (int i = 0; i < shitQuantity; i++){
            for (int j = 0; j < shitQuantity; j++){
                float rnd = Random.Range(0f, shitChanceOfNothing + total);
                for(int k=0; k<randomShit.Length; k++){
                    // The first range at or above rnd wins, so each entry is chosen in proportion
                    // to its spawnChance. Values above the last range leave the cell empty.
                    if (rnd <= randomShit[k].spawnRange) {
                        // Rows go downward from the top-left corner, and each spawned prefab gets
                        // a random z rotation.
                        Instantiate(randomShit[k].gameObject, shitTopLeft.transform.position + new Vector3(step_x * j, -step_y * i, 0), Quaternion.Euler(0,0,Random.Range(0f,360f)));
                        break;
                    }
                }
            }
        }
    }

    void SpawnObjects() {
        Variables.SetIfNull(ref objectQuantity, 10);
        Variables.SetIfNull(ref chanceOfNothing, 1);

        diff_x = bottomRight.transform.position.x - topLeft.transform.position.x;
        diff_y = topLeft.transform.position.y - bottomRight.transform.position.y;
        float step_x = diff_x / objectQuantity;
        float step_y = diff_y / objectQuantity;

        // totalChance is a field, so it is reset before the running sum is built.
        totalChance = 0;
        System.Array.Sort(randomObjects, 0, randomObjects.Length, Helper.SortSpawnChanceAscending());
        for(int i=0; i<randomObjects.Length; i++){
            randomObjects[i].spawnRange = randomObjects[i].spawnChance + totalChance;
            totalChance += randomObjects[i].spawnChance;
        }
        chanceOfNothing *= totalChance;

        for (int i = 0; i < objectQuantity; i++){
            for (int j = 0; j < objectQuantity; j++){
                float rnd = Random.Range(0f, chanceOfNothing + totalChance);
                for(int k=0; k<randomObjects.Length; k++){
                    if (rnd <= randomObjects[k].spawnRange) {
                        Instantiate(randomObjects[k].gameObject, topLeft.transform.position + new Vector3(step_x * j, -step_y * i, 0), Quaternion.Euler(0,0,Random.Range(0f,360f)));
                        break;
                    }
                }
            }
        }
    }

    void SpawnPointsItem() {
        // Picks a uniformly random point inside the rectangle between topLeft and bottomRight.
        Instantiate(pointItem, topLeft.transform.position + new Vector3(Random.Range(0f, 1f) * diff_x, -Random.Range(0f, 1f) * diff_y, 0), Quaternion.identity);
    }

    public void GameOver() {
        Invoke("TriggerGameOver", 2);
        // The flag is set right away, so kills during the two-second delay add no money and spawn
        // no boss.
        isGameOver = true;        
    }

    public void TriggerGameOver(){
        // AddScore only keeps a value larger than the stored one, so the menu shows the best run.
        GameObject.Find("ScoreManager").GetComponent<ScoreManager>().AddScore(earnedMoney);
        SceneManager.LoadScene("GameOver");
    }

    public void PlayerDone(string name) {
        if (name == character1.name) {
            canPlay1 = false;
            canPlay2 = true;
            character1.GetComponent<PlayerController>().Disallow();
            character2.GetComponent<PlayerController>().Allow();
            mainCamera.GetComponent<FollowCharacter>().SetCharacter(character2);
        } else {
            canPlay1 = true;
            canPlay2 = false;
            character1.GetComponent<PlayerController>().Allow();
            mainCamera.GetComponent<FollowCharacter>().SetCharacter(character1);
            character2.GetComponent<PlayerController>().Disallow();
        }
    }

    /// <summary>
    /// Called when a character dies, so the camera stays on that character during the game-over
    /// delay.
    /// </summary>
    public void PlaceCamera(string name) {
        if (name == character1.name) {
            mainCamera.GetComponent<FollowCharacter>().SetCharacter(character1);
        } else {
            mainCamera.GetComponent<FollowCharacter>().SetCharacter(character2);
        }
    }

    public GameObject CurrentPlayer() {
        if (canPlay1){
            return character1;
        } else {
            return character2;
        }
    }
}
