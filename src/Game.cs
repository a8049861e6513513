/*
 * Runs one limb of a ragdoll. Each limb carries this component, with a flag naming its kind, and
 * its collision handlers turn impact speed into score, fracture and bruise counts, slow-motion and
 * a camera zoom. Update samples the limb's speed every frame for those handlers, eases the camera
 * back out, marks the round ended once the body part comes to rest after a kick, and makes a
 * detached head emit particles. Fast hits disable the limb's hinge, change Time.timeScale and
 * spawn overlay sprites on the root's children, while the stay coroutine and the static slowCount
 * let only the newest slow-motion across all limbs restore normal speed. After every collision the
 * shared score is copied into Save.score, which is written to PlayerPrefs when the application
 * quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects a Rigidbody2D and a HingeJoint2D on the same object, a parent object holding the
/// ragdoll's parts as children, ScoreStatic.score set before Start runs, and the overlay prefabs
/// loadable from a Resources folder under the names used below.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Public, but Start replaces it with this object's own Rigidbody2D, so any value set in the
    /// inspector is lost.
    /// </summary>
    public Rigidbody2D rb;
    /// <summary>
    /// Update reads hj.enabled for the head every frame, so the head limb must have a HingeJoint2D
    /// or that check throws.
    /// </summary>
    private HingeJoint2D hj;
    /// <summary>
    /// The number of scaled seconds that a stay coroutine waits. Because WaitForSeconds runs on
    /// scaled time, 2 at timeScale 0.1 lasts about 20 real seconds, and 1 at timeScale 0.5 lasts
    /// about 2.
    /// </summary>
    private float slowTime = 1f;
    /// <summary>
    /// How many slow-motions all limbs have started, so that a stay coroutine knows whether it is
    /// the newest.
    /// </summary>
    private static int slowCount;
    /// <summary>
    /// The speed at or above which a hit on earth or thorns detaches the limb and starts the strong
    /// 0.1 slow-motion.
    /// </summary>
    public float meatInt = 35f;

    /// <summary>
    /// The six kind flags are tested independently in each scoring branch, so a limb with two flags
    /// set scores under both.
    /// </summary>
    public bool isLeg1;
    public bool isLeg2;
    public bool isHand1;
    public bool isHand2;
    public bool isHead;
    public bool isBody;

    /// <summary>
    /// The speed magnitude sampled in the last Update. The collision handlers read this value
    /// rather than the speed after the impact response, so the score reflects how fast the limb was
    /// moving just before it hit.
    /// </summary>
    private float velocity;
    /// <summary>
    /// Set while this limb stays in contact with an object tagged earth. It keeps hits that occur
    /// while the limb rests on the ground from scoring, and it keeps Update easing the camera out.
    /// </summary>
    private bool colstay;

    /// <summary>
    /// The object that a strong earth or thorns hit activates for every limb except the body.
    /// </summary>
    public GameObject go;
    private GameObject score;

    /// <summary>
    /// Set once a hit has zoomed the camera in to 4.2 or closer. While it is set, Update eases the
    /// camera back toward size 8, and it clears at 7.8.
    /// </summary>
    private bool camZoomed;

    public float startBoneTime;
    public float endBoneTime = 4f;

    public float startScullTime;
    public float endScullTime = 4f;

    public float startBackTime;
    public float endBackTime = 4f;

    /// <summary>
    /// Receives a copy of Save.score after every collision.
    /// </summary>
    SaveToJson stj = new SaveToJson();

    /// <summary>
    /// All limbs run Start, and each one writes the same saved total into the shared score.
    /// Save.score comes from the PlayerPrefs key sv, which Save reads when it is first used and
    /// which OnApplicationQuit writes.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        hj = GetComponent<HingeJoint2D>();
        ScoreStatic.score.scoreInt = Save.score;
    }

    void Update()
    {
        // Cached here so the collision callbacks use the speed from before physics resolves the
        // impact.
        velocity = rb.velocity.magnitude;

        // Time.deltaTime is scaled, so at timeScale 0.1 the zoom-out runs ten times slower.
        if(camZoomed || colstay)
        {
            // Each frame closes part of the gap to 8. At 60 fps the factor is about 5 × 0.0167 ≈
            // 0.083, so a size of 4 moves to about 4.33.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 8.0f, 5 * Time.deltaTime);
            if(Camera.main.orthographicSize >= 7.8f)
            {
                camZoomed = false;
            }
        }

        // Only the body limb decides the end of the round, and only after
        // ScoreStatic.score.wasKicked is set. The check runs every frame, so isEnded follows the
        // body's speed: true at 0.1 or slower, false again if the body speeds up.
        if(velocity <= 0.1f && ScoreStatic.score.wasKicked && isBody)
        {
            ScoreStatic.score.isEnded = true;
        }
        else if(velocity > 0.1f && ScoreStatic.score.wasKicked && isBody)
        {
            ScoreStatic.score.isEnded = false;
        }

        // The head counts as detached once a strong hit has disabled its hinge. From then on it
        // needs a ParticleSystem on the same object.
        if(isHead && !hj.enabled)
        {
            ParticleSystem emitter = GetComponent<ParticleSystem>();
            emitter.enableEmission = true;
            // The interpolation always starts from 150, so the rate depends only on frame time:
            // about 147 at 60 fps.
            emitter.emissionRate = Mathf.Lerp(150, 50, 2 * Time.deltaTime);
            rb.angularDrag = 0;
            // Eases gravityModifier toward 0.5 frame by frame. At 60 fps about 6.7 % of the
            // remaining gap closes each frame.
            emitter.gravityModifier = Mathf.Lerp(emitter.gravityModifier, 0.5f, 4 * Time.deltaTime);
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // The root whose children the fracture loop below walks. This limb must have a parent.
        GameObject part = rb.gameObject.transform.parent.gameObject;
        // On a first touch with the ground, Enter runs before any Stay callback, so colstay is
        // still false and the hit counts. Later hits while the limb lies on earth are ignored.
        if(velocity >= meatInt && colstay == false)
        {
            // An earth hit at this speed also passes the next block (speed above 3), and a thorns
            // hit also passes the thorns block further down, so one collision can score in two
            // blocks.
            if(col.gameObject.tag == "earth" || col.gameObject.tag == "thorns")
            {
                // slowTime is set before StartCoroutine because the coroutine runs to its first
                // yield immediately and reads slowTime there. It waits 2 scaled seconds, and the
                // later assignment of 1 does not change that wait.
                slowTime = 2f;
                Time.timeScale = 0.1f;
                StartCoroutine("stay");
                // Detaches the limb from the ragdoll. Update's head check relies on this to start
                // the particles.
                hj.enabled = false;
                
                if (camZoomed == false && hj.enabled && Camera.main.orthographicSize <= 2.2f)
                {
                    camZoomed = true;
                }
                if (isBody == false)
                {
                    go.SetActive(true);
                }
            }
        }

        // This block handles earth and vert. Thorns are scored separately below with much higher
        // multipliers.
        if(velocity > 3f && colstay == false)
        {
            if(col.gameObject.tag == "earth" || col.gameObject.tag == "vert")
            {
                // The half-speed slow-motion waits 1 scaled second, about 2 real seconds at
                // timeScale 0.5.
                slowTime = 1f;
                // At 15 or more the hit also slows time to half speed, unless a stronger 0.1
                // slow-motion is running, starts a zoom-in step and shows fracture sprites on the
                // whole ragdoll.
                if (velocity >= 15f)
                {
                    if (Time.timeScale > 0.1f)
                    {
                        Time.timeScale = 0.5f;
                        StartCoroutine("stay");
                    }
                    if(camZoomed == false)
                    {
                        // Takes a single interpolation step per collision rather than a full zoom.
                        // At 60 fps the factor is 0.05, so a size of 8 only moves to 7.8, and
                        // camZoomed is set only when repeated hits have brought the size to 4.2 or
                        // less.
                        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 4f, 3 * Time.deltaTime);
                        if (Camera.main.orthographicSize <= 4.2f)
                        {
                            camZoomed = true;
                        }
                    }
                    
                    // Assumes the root has at least 13 children; fewer would throw.
                    for (int i = 0; i < 13; i++)
                    {
                        // Inside the loop this local rb shadows the field and refers to the
                        // child's body, so the overlays below are positioned on and parented to
                        // that child.
                        Rigidbody2D rb = part.gameObject.transform.GetChild(i).GetComponent<Rigidbody2D>();
                        // The switch handles thirteen child names. A child gets a red overlay, and
                        // adds score and one fracture, only when its kind matches this limb's
                        // flag; otherwise it gets a plain overlay that scores nothing. Children
                        // with other names are skipped.
                        switch (part.gameObject.transform.GetChild(i).name)
                        {
                            case "headpart":
                                {
                                    GameObject scull;
                                    if (isHead)
                                    {
                                        scull = Resources.Load("redScull") as GameObject;
                                        // The cast binds before the multiplication, so the speed
                                        // is truncated first. A head at 20.7 gets 20 × 5 = 100
                                        // here, and the head bruise branch below adds 20 × 2 = 40,
                                        // for a total of 140.
                                        ScoreStatic.score.scoreInt += (int)velocity * 5;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        scull = Resources.Load("scull") as GameObject;
                                    }
                                    // The overlay is created at the child's world position and
                                    // then parented. Resetting local rotation and scale below
                                    // makes it match the child's orientation and size, and it is
                                    // destroyed after one second.
                                    GameObject sculls = Instantiate(scull, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    sculls.gameObject.transform.parent = rb.gameObject.transform;
                                    sculls.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    sculls.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(sculls, 1f);
                                    break;
                                }
                            case "bodypart":
                                {
                                    // The overlay is added only if this child has exactly one
                                    // child of its own. An overlay still attached from an earlier
                                    // hit in the last second raises the count, and no second
                                    // overlay is stacked on it.
                                    if(rb.gameObject.transform.GetChildCount() == 1)
                                    {
                                        GameObject back;
                                        if (isBody)
                                        {
                                            back = Resources.Load("redBack") as GameObject;
                                            ScoreStatic.score.scoreInt += (int)velocity * 2;
                                            ScoreStatic.score.perelom += 1;
                                        }
                                        else
                                        {
                                            back = Resources.Load("back") as GameObject;
                                        }

                                        GameObject backs = Instantiate(back, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                        backs.gameObject.transform.parent = rb.gameObject.transform;
                                        backs.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                        backs.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                        Destroy(backs, 1f);
                                    }
                                    break;
                                }
                            // A body hit can score on both body children. At speed 16 that gives
                            // 32 + 32 here plus 16 from the body bruise branch, 80 in total, with
                            // up to two fractures.
                            case "bodypart (1)":
                                {
                                    GameObject back;
                                    if (isBody)
                                    {
                                        back = Resources.Load("redBack") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        back = Resources.Load("back") as GameObject;
                                    }
                                    GameObject backs = Instantiate(back, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    backs.gameObject.transform.parent = rb.gameObject.transform;
                                    backs.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    backs.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(backs, 1f);
                                    break;
                                }
                            case "1part (6)":
                                {
                                    GameObject bones;
                                    // The four children handled with this test are coloured red
                                    // for either hand, so a hit on one hand marks the bones of
                                    // both. At speed 15 that adds 4 × 30 = 120 points and four
                                    // fractures, plus 15 for the bruise below.
                                    if (isHand1 || isHand2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (7)":
                                {
                                    GameObject bones;
                                    if (isHand1 || isHand2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (10)":
                                {
                                    GameObject bones;
                                    if (isHand1 || isHand2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (11)":
                                {
                                    GameObject bones;
                                    if (isHand1 || isHand2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (3)":
                                {
                                    GameObject bones;
                                    // Six children are tested against the leg flags. A leg hit at
                                    // speed 15 adds 6 × 30 = 180 points and six fractures, plus 15
                                    // for the bruise below.
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (2)":
                                {
                                    GameObject bones;
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (8)":
                                {
                                    GameObject bones;
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (9)":
                                {
                                    GameObject bones;
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (12)":
                                {
                                    GameObject bones;
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                            case "1part (4)":
                                {
                                    GameObject bones;
                                    if (isLeg1 || isLeg2)
                                    {
                                        bones = Resources.Load("redBone") as GameObject;
                                        ScoreStatic.score.scoreInt += (int)velocity * 2;
                                        ScoreStatic.score.perelom += 1;
                                    }
                                    else
                                    {
                                        bones = Resources.Load("bone") as GameObject;
                                    }
                                    GameObject bone = Instantiate(bones, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                                    bone.gameObject.transform.parent = rb.gameObject.transform;
                                    bone.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                                    bone.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                                    Destroy(bone, 1f);
                                    break;
                                }
                        }
                    }
                    
                }
                // Bruise scoring applies to every earth or vert hit faster than 3, even when the
                // fracture pass above did not run. For example, a leg at 9.6 adds 9 points and one
                // bruise.
                if (isLeg1 || isLeg2)
                {
                    ScoreStatic.score.scoreInt += (int)velocity;
                    ScoreStatic.score.ushib += 1;
                }
                if (isHand1 || isHand2)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 1;
                    ScoreStatic.score.ushib += 1;
                }
                if (isHead)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 2;
                    ScoreStatic.score.ushib += 1;
                }
                if (isBody)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 1;
                    ScoreStatic.score.ushib += 1;
                }
            }
        }

        // Thorns hits faster than 3 always score as bruises, and at 15 or more they also score as
        // fractures, both with large multipliers. No fracture overlays are spawned here except the
        // head's red skull.
        if(velocity > 3f && colstay == false)
        {
            if (col.gameObject.tag == "thorns")
            {
                slowTime = 1f;
                // As in the earth block, the half-speed slow-motion starts only if no 0.1
                // slow-motion is running.
                if (velocity >= 15f)
                {
                    if (Time.timeScale > 0.1f)
                    {
                        Time.timeScale = 0.5f;
                        StartCoroutine("stay");
                    }
                    if (camZoomed == false)
                    {
                        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 4f, 3 * Time.deltaTime);
                        if (Camera.main.orthographicSize <= 4.2f)
                        {
                            camZoomed = true;
                        }
                    }
                    if (isLeg1 || isLeg2)
                    {
                        ScoreStatic.score.scoreInt += (int)velocity * 25;
                        ScoreStatic.score.perelom += 1;
                    }
                    if (isHand1 || isHand2)
                    {
                        ScoreStatic.score.scoreInt += (int)velocity * 25;
                        ScoreStatic.score.perelom += 1;
                    }
                    if (isHead)
                    {
                        // A head on thorns at speed 20 gets 20 × 75 = 1500 here plus 20 × 25 = 500
                        // from the bruise branch below, 2000 in total, with one fracture and one
                        // bruise.
                        ScoreStatic.score.scoreInt += (int)velocity * 75;
                        ScoreStatic.score.perelom++;

                        // This skull overlay has no timed Destroy, so it stays parented to the
                        // head.
                        GameObject scull = Resources.Load("redScull") as GameObject;
                        GameObject sculls = Instantiate(scull, rb.gameObject.transform.position, Quaternion.identity) as GameObject;
                        sculls.gameObject.transform.parent = rb.gameObject.transform;
                        sculls.gameObject.GetComponent<Transform>().localRotation = Quaternion.Euler(0f, 0f, 0f);
                        sculls.gameObject.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1);
                    }
                    if (isBody)
                    {
                        ScoreStatic.score.scoreInt += (int)velocity * 25;
                        ScoreStatic.score.perelom += 1;
                    }
                }
                // The bruise multipliers for thorns are 15 for limbs and 25 for the head and body,
                // compared with 1 or 2 on earth.
                if (isLeg1 || isLeg2)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 15;
                    ScoreStatic.score.ushib += 1;
                }
                if (isHand1 || isHand2)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 15;
                    ScoreStatic.score.ushib += 1;
                }
                if (isHead)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 25;
                    ScoreStatic.score.ushib += 1;
                }
                if (isBody)
                {
                    ScoreStatic.score.scoreInt += (int)velocity * 25;
                    ScoreStatic.score.ushib += 1;
                }
            }
        }
        // Runs after every collision, including ones that score nothing, so Save.score always
        // holds the latest shared total. That value is saved under sv on quit.
        Save.data(ScoreStatic.score.scoreInt);

        stj.data(Save.score);
    }

    /// <summary>
    /// Only contact with earth is tracked. Resting on thorns or vert does not set colstay.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if(col.gameObject.tag == "earth")
        {
            colstay = true;
        }
    }

    /// <summary>
    /// Leaving an earth collider clears the flag, so the next earth contact can score again.
    /// </summary>
    void OnCollisionExit2D(Collision2D col)
    {
        if(col.gameObject.tag == "earth")
        {
            colstay = false;
        }
    }

    /// <summary>
    /// Every limb runs this, and each writes the same keys with the same values. Save's static
    /// constructor reads the same keys on the next start.
    /// </summary>
    void OnApplicationQuit()
    {
        // Saves the shared total so that Start can restore it in a later session.
        PlayerPrefs.SetInt("sv", Save.score);
        // Stores one entry per build scene except the last.
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings-1; i++)
        {
            // The key names and count match the array that Save fills on load. Save.enteredLvls
            // must already be filled; Save's static constructor does that when the class is first
            // used.
            PlayerPrefs.SetInt("lvl" + i, Save.enteredLvls[i]);
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Ends a slow-motion after slowTime scaled seconds. Several stay coroutines from any limb can
    /// be waiting at once, and the shared counter decides which one restores the speed.
    /// </summary>
    IEnumerator stay()
    {
        // Only the newest slow-motion, on any limb, sets normal speed again when it ends.
        int slow = ++slowCount;
        // WaitForSeconds reads Time.timeScale, so a lower speed stretches the real wait.
        yield return new WaitForSeconds(slowTime);
        if (slow == slowCount)
        {
            // Restores full speed for the whole game, not just for this limb.
            Time.timeScale = 1.0f;
            // Also stops any older stay coroutines still waiting on this component. Those would
            // not have changed the time scale anyway, because their counter value is no longer the
            // newest.
            StopCoroutine("stay");
        }
    }
}
