/*
 * Flies a player-controlled rocket and decides each level's outcome. While the state is Alive,
 * every frame Space pushes the rocket along its local up axis and A or D turns it. A collision's
 * tag picks the result: "Friendly" does nothing, "Finish" wins and any other tag crashes. Winning
 * or crashing leaves Alive, which stops input and further collision handling, plays sound and
 * particles, then after a delay loads a scene found from the build index cached in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Rocket : MonoBehaviour
{
    // configs for user
    [SerializeField]
    float thrustPower = 100f;
    [SerializeField]
    float rotatePower = 100f;
    [SerializeField]
    float deathDelay = 1f;

    [SerializeField]

    float finishDelay = 1f;
    /// <summary>
    /// Build index of the last level: finishing in scene 2 loads scene 0, while finishing in scene
    /// 1 loads scene 2.
    /// </summary>
    int maxSceneIndex = 2; // hardcoded for now

    // refs for attached components
    Rigidbody rigidBody;
    AudioSource audioSource;

    // refs for inspector fields
    [SerializeField]
    AudioClip mainEngine;
    [SerializeField]
    AudioClip crash;
    [SerializeField]
    AudioClip levelWin;

    [SerializeField]
    ParticleSystem thrusterParticlesL;
    [SerializeField]
    ParticleSystem thrusterParticlesR;
    [SerializeField]
    ParticleSystem winParticles;
    [SerializeField]
    ParticleSystem crashParticles;

    int currScene;

    enum State { Alive, Dying, Transcending };
    /// <summary>
    /// Starts as Alive, the enum's first value, so input works from the first frame.
    /// </summary>
    State state;

    void Start()
    {
        // initialize references 
        rigidBody = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        currScene = SceneManager.GetActiveScene().buildIndex;
    }

    void Update()
    {
        if (state == State.Alive)
        {
            RespondToThrustInput();
            RespondToRotateInput();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Returning here keeps a second hit from restarting sounds or scheduling another scene
        // load.
        if(state != State.Alive)
        {
            return; // ignore all collisions
        }

        switch (collision.gameObject.tag)
        {
            case "Friendly":
                //Do nothing
                break;
            case "Finish":
                StartWinResult();
                break;
            default:
                StartDeathResult();
                break;
        }
    }

    void StartWinResult()
    {
        state = State.Transcending;
        audioSource.Stop();
        audioSource.PlayOneShot(levelWin);

        StopThrusterParticles();
        winParticles.Play();
        if (currScene == maxSceneIndex)
        {
            // Invoke finds the method by this name string, so renaming the method means changing
            // the string too.
            Invoke("LoadCreditsScene", finishDelay);
        }
        else
        {
            Invoke("LoadNextScene", finishDelay);
        }
    }

    void StartDeathResult()
    {
        state = State.Dying;
        audioSource.Stop();
        audioSource.PlayOneShot(crash);
        StopThrusterParticles(); // we dont have rocket SFX for the death so we shut this down
        crashParticles.Play();

        Invoke("ReloadScene", deathDelay);

    }

    void ReloadScene()
    {
        SceneManager.LoadScene(currScene);
    }

    void LoadCreditsScene()
    {
        LoadFirstScene();
    }

    void LoadFirstScene()
    {
        SceneManager.LoadScene(0);
    }

    void LoadNextScene()
    {
        SceneManager.LoadScene(currScene+1);
    }

    private void RespondToRotateInput()
    {
        // Turning only happens above 1 unit per second; physics rotation is frozen during the
        // manual turn and then released.
        if (Mathf.Abs(rigidBody.velocity.magnitude) > 1f)
        {
            rigidBody.freezeRotation = true;
            Vector3 rotationThisFrame = Vector3.forward * rotatePower * Time.deltaTime;
            if (Input.GetKey(KeyCode.A))
            {
                transform.Rotate(rotationThisFrame);
            }
            else if (Input.GetKey(KeyCode.D))
            {
                transform.Rotate(-rotationThisFrame);
            }
            rigidBody.freezeRotation = false;
        }
    }

    // the Rigidbody Force function pushes object without changing rotation
    private void ApplyThrust()
    {
        // With thrustPower 100 and a 0.02 second frame, the force pushed along local up is 2.
        rigidBody.AddRelativeForce(Vector3.up * thrustPower * Time.deltaTime);
        // Starting only when nothing plays keeps a held Space from restarting the clip and
        // particles each frame.
        if (audioSource.isPlaying == false)
        {
            audioSource.PlayOneShot(mainEngine);
            StartThrusterParticles();
        }
    }

    void RespondToThrustInput()
    {

        if (Input.GetKey(KeyCode.Space))
        {
            ApplyThrust();
        }
        else
        {
            audioSource.Stop();
            StopThrusterParticles();
        }
    }

    void StartThrusterParticles()
    {
        thrusterParticlesL.Play();
        thrusterParticlesR.Play();

    }

    void StopThrusterParticles()
    {
        thrusterParticlesL.Stop();
        thrusterParticlesR.Stop();
    }
}
