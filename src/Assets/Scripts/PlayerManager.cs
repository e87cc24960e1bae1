/*
 * Drives the player car each frame: speed ramps to a cap, A and D steer, and the child sprite
 * follows the steering state with a flicker while moving. Space fires paired rockets on a
 * cooldown, smoke rises as HP falls, Edge hits cost HP and knock the car back, and RepairUp
 * pickups restore HP kept on the shared VertexManager.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{


    public VertexManager gm;

    float playerspeed;

    public Sprite F;
    public Sprite HL;
    public Sprite L;
    public Sprite R;
    public Sprite HR;
    public Sprite F2;
    public Sprite HL2;
    public Sprite L2;
    public Sprite R2;
    public Sprite HR2;

    float holdingDirectionTime;
    string prevDir = "forward";
    Sprite carSprite;

    ParticleSystem ps;

    public GameObject rocketPrefab;
    float prevShotTime = -3;

    bool crash = false;
    // Use this for initialization
    void Start()
    {
        carSprite = GetComponentInChildren<SpriteRenderer>().sprite;
        ps = GetComponentInChildren<ParticleSystem>();

    }

    // Update is called once per frame
    void Update()
    {
        // Accelerates at 10 units per second squared up to 18, so from rest the cap is reached
        // after 1.8 s.
        playerspeed += Time.deltaTime * 10;
        if (playerspeed > 18) playerspeed = 18;
        if (crash) playerspeed = 0;

        transform.position += transform.forward * Time.deltaTime * playerspeed;

        print(playerspeed);

        if (Input.GetKey(KeyCode.A))
        {
            transform.RotateAround(transform.position, -Vector3.up, 55 * Time.deltaTime);
            // holdingDirectionTime restarts when the steering direction changes, so the hard-turn
            // sprite appears only after 0.3 s of continuous turning one way.
            if (prevDir != "left")
                holdingDirectionTime = 0;
            holdingDirectionTime += Time.deltaTime;
            prevDir = "left";
            
            if (holdingDirectionTime > 0.3)
            {
                // Time.time*1000 % 100 swaps sprite sets every 50 ms, e.g. at 1.07 s it is 70,
                // giving HL; below speed 2 the first set is always used.
                if (Time.time * 1000 % 100 > 50 || playerspeed < 2)
                    carSprite = HL;
                else
                    carSprite = HL2;

            }
            else
            {

                if (Time.time * 1000 % 100 > 50 || playerspeed < 2)
                    carSprite = L;
                else
                    carSprite = L2;
            }
        }
        else
        if (Input.GetKey(KeyCode.D))
        {
            if (prevDir != "right")
                holdingDirectionTime = 0;
            transform.RotateAround(transform.position, Vector3.up, 55 * Time.deltaTime);
            holdingDirectionTime += Time.deltaTime;
            prevDir = "right";
            
            if (holdingDirectionTime > 0.3)
            {
                if (Time.time * 1000 % 100 > 50 || playerspeed < 2)
                    carSprite = HR;
                else
                    carSprite = HR2;
            }
            else
            {
                
                if (Time.time * 1000 % 100 > 50 || playerspeed < 2)
                    carSprite = R;
                else
                    carSprite = R2;
            }
        }
        else
        {
            holdingDirectionTime = 0;
            
            if (Time.time*1000 % 100 > 50 || playerspeed < 2)
                carSprite = F;
            else
                carSprite = F2;

            prevDir = "forward";
        }

        GetComponentInChildren<SpriteRenderer>().sprite = carSprite;
        
        // prevShotTime starts at -3 so firing works from the start; afterwards two rockets spawn 3
        // units ahead, 0.5 units to each side, at most once every 3 s.
        if (Input.GetKey(KeyCode.Space) && prevShotTime+3 < Time.time)
        {
            Instantiate(rocketPrefab, transform.position + transform.forward * 3 - transform.right * 0.5f, transform.rotation);
            Instantiate(rocketPrefab, transform.position + transform.forward * 3 + transform.right * 0.5f, transform.rotation);
            prevShotTime = Time.time;
        }

        var emission = ps.emission;
        // Smoke rate grows as HP drops, using integer arithmetic: at 50 HP it is (50*30)/100 = 15
        // particles per second, at 100 HP zero.
        emission.rateOverTime = (100 - gm.playerHP)*30/100;


    }

    void OnCollisionEnter(Collision collision)
    {
        print(collision.transform.tag);
        if(collision.transform.tag == "Edge"){
            foreach (ContactPoint contact in collision.contacts)
            {
                print(contact.point);
                GetComponent<Rigidbody>().AddForce((transform.position - contact.point).normalized * 4000);
                break;
            }
            gm.playerHP -= 5;
            playerspeed = 0;
            // ResetVel clears the knockback velocity after 0.2 s so the push is a short jolt
            // before speed ramps up again from zero.
            Invoke("ResetVel", 0.2f);


        }
    }

    void ResetVel(){
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerspeed = 0;
    }

    void OnTriggerEnter(Collider other){
        if(other.tag == "RepairUp"){
            gm.playerHP += 25;
            // The pickup sound is the AudioSource on the VertexManager's object.
            gm.GetComponent<AudioSource>().Play();
            Destroy(other.gameObject);
        }
    }
}
