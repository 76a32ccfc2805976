using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject gameController;
    public GameObject coconutSpawner;
    public GameObject playerInventory;

    public float minX;
    public float moveSpeed;
    public bool reverseInput;
    public float drunkTreshold;

    public AudioClip runningSound;
    public AudioClip drunkSound;
    AudioSource audio;

    bool gameOver = false;
    bool holdingObject = false;
    /// <summary>
    /// Input stays off until setAcceptInput(true), so the player cannot move before that.
    /// </summary>
    bool acceptInput = false;

    bool isMoving = false;
    float standingTime;     //time when player stopped moving
    bool spawningCoconut = false;       //is true if player not moving and dt>coconutspawndelay
    public float coconutSpawnDelay;


    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;   //stop player body from rotating

        audio = gameObject.GetComponent<AudioSource>();
    }

    void Awake(){

        // A missing key reads as 0, which means normal controls.
        if(PlayerPrefs.GetInt("reverseControl") == 1)
            reverseInput = true;
        else
            reverseInput = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The carried item follows the player every frame, even after game over.
        playerInventory.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y+0.9f);
        if(!gameOver && acceptInput){
            if(!reverseInput){
                if(Input.GetKey("space") == true || Input.touchCount>0){      //touch or hold space for moving right
                    gameObject.transform.position = new Vector2(gameObject.transform.position.x+moveSpeed, gameObject.transform.position.y);
                    // The x sign flips which way the sprite faces, and y 3 keeps the sprite's height.
                    gameObject.transform.localScale = new Vector3(1,3,1);       //move sprite, look right
                    
                    // Only moving right (out to sea) sets isMoving. Walking back left does not, so
                    // the idle timer starts once per trip.
                    isMoving = true;
                    
                    spawningCoconut = false;
                    if(!audio.isPlaying){
                            audio.clip = runningSound;
                            audio.Play();
                        }

                }else if(gameObject.transform.position.x >= minX){  //release space or touch, automatically moving player to left
                    
                    gameObject.transform.position = new Vector2(gameObject.transform.position.x-moveSpeed, gameObject.transform.position.y);
                    gameObject.transform.localScale = new Vector3(-1,3,1);      //look left
                    if(!audio.isPlaying){
                            audio.clip = runningSound;
                            audio.Play();
                        }

                }else{     //if player on mid-left, release space or touch
                    
                    //if hold object, drop objet and score++
                    if(holdingObject){
                        gameController.GetComponent<GameController>().addScore(1);
                        Destroy(playerInventory.transform.GetChild(0).gameObject);
                        holdingObject = false;
                    }

                    // Fires only on the first standing frame after a trip out, so standingTime
                    // marks when the player arrived.
                    if(isMoving){
                        isMoving = false;
                        
                        standingTime = Time.time;     //begin standing idle
                        spawningCoconut = true;     //begin standing idle, coconut is ready to spawn
                    }

                    // At most one coconut drops per idle period. The next needs another trip out.
                    if(spawningCoconut){
                        if(Time.time - standingTime>coconutSpawnDelay){     //if standing idle for long, spawn coconut
                            coconutSpawner.GetComponent<CoconutSpawner>().spawnCoconut();
                            spawningCoconut = false;    //coconut spawned, stop spawning new coconut again until player finish idle too long time
                        }
                    }
                    
                    
                    // Runs every frame while standing, so no running sound plays at shore.
                    audio.Stop();
                }
            }
            else{
                if(Input.GetKey("space") == true || Input.touchCount>0){      //touch or hold space for moving left
                    // Left movement stops once x is below minX, so the player rests just past
                    // minX.
                    if(gameObject.transform.position.x >= minX){
                        gameObject.transform.position = new Vector2(gameObject.transform.position.x-moveSpeed, gameObject.transform.position.y);
                        gameObject.transform.localScale = new Vector3(-1,3,1);       //move sprite, look left
                        if(!audio.isPlaying){
                            audio.clip = runningSound;
                            audio.Play();
                        }
                    }

                    //player reached mid-left after moving, drop object and score++
                    if(isMoving && gameObject.transform.position.x < minX){
                        if(holdingObject){
                            gameController.GetComponent<GameController>().addScore(1);
                            Destroy(playerInventory.transform.GetChild(0).gameObject);
                            holdingObject = false;
                        }

                        isMoving = false;
                        standingTime = Time.time;     //begin standing idle
                        spawningCoconut = true;     //begin standing idle, coconut is ready to spawn
                        audio.Stop();
                    }

                    if(spawningCoconut){
                        if(Time.time - standingTime>coconutSpawnDelay){     //if standing idle for long, spawn coconut
                            coconutSpawner.GetComponent<CoconutSpawner>().spawnCoconut();
                            spawningCoconut = false;    //coconut spawned, stop spawning new coconut again until player finish idle too long time
                        }
                    }

                }else{     //release space or touch, automatically moving player to right
                    
                    gameObject.transform.position = new Vector2(gameObject.transform.position.x+moveSpeed, gameObject.transform.position.y);
                    gameObject.transform.localScale = new Vector3(1,3,1);      //look right

                    isMoving = true;

                    spawningCoconut = false;
                    if(!audio.isPlaying){
                            audio.clip = runningSound;
                            audio.Play();
                        }
                }
            }
        }
    }

    /// <summary>
    /// A pickup and a coconut hit are checked on their own, so both can happen in one contact.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col){
        
        if(!gameOver){
            //hit floating object while not holding nothing, holding object, destroy rigidbody component
            if(!holdingObject && col.gameObject.tag == "floatingObject"){
                holdingObject = true;
                
                col.gameObject.transform.SetParent(playerInventory.transform);
                col.gameObject.transform.localPosition = new Vector2(0, 0.4f);
                col.gameObject.transform.rotation = Quaternion.identity;
                // Removing the body stops physics pulling the item off the player's head.
                Destroy(col.gameObject.GetComponent<Rigidbody2D>());
            }

            //hit coconut, drop any floating object
            if(col.gameObject.tag == "coconut"){
                gameOver = true;
                // Faces right on a coconut hit. Drowning faces left.
                gameObject.transform.localScale = new Vector3(1,3,1);
                audio.Stop();

                //releasing floating object, add new rigidbody and drawn floating item
                if(playerInventory.transform.childCount>0){
                    // Giving the item back a body and unparenting it lets it fall and float away.
                    playerInventory.transform.GetChild(0).gameObject.AddComponent<Rigidbody2D>();
                    playerInventory.transform.GetChild(0).transform.parent = null;
                }
                
                // Unfreezing and tilting 20 degrees makes the body topple over.
                gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
                gameObject.transform.Rotate(new Vector3(0, 0, 20));
            }
        }
    }
    
    //hit polygon collider over water, check if over depth treshold, drown
    void OnTriggerStay2D(Collider2D col){
        if(!gameOver){
            if(col.gameObject.tag == "water"){

                // Depth is the player's y minus the water object's y. With threshold 0.5 and water
                // at -3, a player at -2.6 gives 0.4 and drowns. This is checked every physics step
                // while inside the trigger.
                if(gameObject.transform.position.y - col.gameObject.transform.position.y < drunkTreshold){
                    gameOver = true;
                    gameObject.transform.localScale = new Vector3(-1,3,1);
                    audio.Stop();

                    //releasing floating object, add new rigidbody and drawn floating item
                    if(playerInventory.transform.childCount>0){
                        playerInventory.transform.GetChild(0).gameObject.AddComponent<Rigidbody2D>();
                        playerInventory.transform.GetChild(0).transform.parent = null;
                    }
                    
                    gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
                    audio.PlayOneShot(drunkSound, 0.7F);
                }
            }
        }
    }

    public bool isGameOver(){
        return gameOver;
    }

    /// <summary>
    /// Setting true stops the sound. Update then ignores input while gameOver holds.
    /// </summary>
    public void setGameOver(bool newVal){
        gameOver = newVal;

        if(gameOver){
            audio.Stop();
        }
    }

    public void setAcceptInput(bool newVal){
        acceptInput = newVal;
    }
}
