/*
 * Fires projectiles while Fire2 is held, limited by a cooldown derived from rateOfFire and by a
 * finite magazine. Each shot plays the muzzle effect and sound, pushes the carrying Rigidbody
 * back, spawns a shell carrying the body's velocity plus muzzle velocity, and ejects an optional
 * casing.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    [SerializeField] GameObject projectile;
    [SerializeField] GameObject casing;
    [SerializeField] float muzzleVelocity;
    [SerializeField] float rateOfFire;
    [SerializeField] ParticleSystem muzzleEffect;
    [SerializeField] AudioClip firingSound;

    [SerializeField] float recoil;
    [SerializeField] int capacity;

    float cyclic;
    float cooldown;
    float remainingRounds;

    Rigidbody rigidbody;
    AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();

        // Converts rounds per minute to seconds per shot: 600 gives 0.1 s.
        cyclic = 1f/(rateOfFire/60f);

        remainingRounds = capacity;

        source = gameObject.AddComponent<AudioSource>();
        source.loop = false;
        source.volume = 0.5f;
        source.spatialBlend = 1f;
        source.clip = firingSound;
        source.Stop();


    }

    // Update is called once per frame
    void Update()
    {
        // Max pins the cooldown at exactly 0, which the equality test below relies on.
        cooldown = Mathf.Max(0, cooldown - Time.deltaTime);

        if(Input.GetButton("Fire2") && cooldown == 0f && remainingRounds > 0f)
        {
            // Muzzle Fx
            muzzleEffect.Play();
            // Recoil acts at the muzzle, so a gun off the centre of mass also adds torque.
            rigidbody.AddForceAtPosition(-muzzleEffect.transform.forward * recoil, muzzleEffect.transform.position);

            // Projectile
            Rigidbody shell = Instantiate(projectile, muzzleEffect.transform.position, Quaternion.identity).GetComponent<Rigidbody>();
            // The shell gets the aircraft's velocity plus muzzle velocity, whatever its mass.
            shell.AddForce(rigidbody.velocity + transform.forward * muzzleVelocity, ForceMode.VelocityChange);
     
            cooldown = cyclic;
            remainingRounds -= 1;
            source.Play();

            if(casing != null)
            {
                // The casing spawns 4 units behind the muzzle and is pushed down and randomly
                // sideways, up to 5 units either way.
                Vector3 position = muzzleEffect.transform.position - muzzleEffect.transform.forward * 4f;
                Rigidbody rb = Instantiate(casing, position, Quaternion.identity).GetComponent<Rigidbody>();
                rb.AddForceAtPosition(-muzzleEffect.transform.up * 5f + transform.right * Random.Range(-5f, 5f), position - transform.forward * 0.2f);
            }
        }
    }
}
