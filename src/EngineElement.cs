/*
 * Simulates an engine's start, stop, sound and RPM. P starts or stops it through coroutines, Z and
 * X move the throttle, and FixedUpdate eases RPM toward the throttle setting and passes it to
 * PropellerElement.ApplyThrust. Two looping audio sources crossfade between clips chosen by
 * throttle band, and exhaust particle rates follow throttle while running. isStarting stays true
 * through both the start and the stop sequence, which blocks a second P press until the sequence
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EngineElement : MonoBehaviour
{
    [SerializeField] float maxTorque;
    [SerializeField] float maxRPM;
    [SerializeField] float idleRPM;
    [SerializeField] float maxAltitude;
    [SerializeField] AnimationCurve torqueCurve;
    [SerializeField] AnimationCurve powerLossCurve;

    [SerializeField] AudioClip startSound;
    [SerializeField] AudioClip idleSound;
    [SerializeField] AudioClip lowSound;
    [SerializeField] AudioClip midSound;
    [SerializeField] AudioClip highSound;
    [SerializeField] AudioClip stopSound;

    [SerializeField] PropellerElement propeller;
    [SerializeField] ParticleSystem[] exhaustFX;

    float throttle;
    float currentRPM;

    AudioSource source1;
    AudioSource source2;

    /// <summary>
    /// Stopped is both false, starting is isStarting alone, running is isRunning alone, and
    /// stopping is both true.
    /// </summary>
    bool isRunning;
    bool isStarting;

    IEnumerator StartEngine()
    {
        source1.clip = startSound;
        source1.loop = false;
        source1.Play();
        for(int i = 0; i < exhaustFX.Length; i++)
        {
            exhaustFX[i].Play();
        }

        // Waits frame by frame for the start clip to end; FixedUpdate is already driving RPM
        // because isStarting is set.
        while(source1.isPlaying)
        {
            yield return null;
        }

        source1.clip = idleSound;
        source1.loop = true;
        source1.Play();

        isStarting = false;
        isRunning = true;
    }

    IEnumerator StopEngine()
    {
        // Zeroing throttle makes RPM ease back toward idle while the stop clip plays.
        throttle = 0f;
        source2.Stop();
        source2.clip = null;
        source1.clip = stopSound;
        source1.loop = false;
        source1.Play();

        while(source1.isPlaying)
        {
            yield return null;
        }

        for(int i = 0; i < exhaustFX.Length; i++)
        {
            exhaustFX[i].Stop();
        }

        isStarting = false;
        isRunning = false;
    }

    void Start()
    {
        source1 = gameObject.AddComponent<AudioSource>();
        source2 = gameObject.AddComponent<AudioSource>();

        source1.loop = true;
        source2.loop = true;

        source1.spatialBlend = 1f;
        source2.spatialBlend = 1f;

        source1.minDistance = 25f;
        source2.minDistance = 25f;

        source1.maxDistance = 2500f;
        source2.maxDistance = 2500f;

    }

    void Update()
    {
        // Debug inputs
        if(Input.GetKeyDown(KeyCode.P))
        {
            if(!isRunning && !isStarting)
            {
                isStarting = true;
                StartCoroutine(StartEngine());
            }
            else if (!isStarting)
            {
                isStarting = true;
                StartCoroutine(StopEngine());
            }
        }

        if(Input.GetKey(KeyCode.Z))
        {
            // At 0.5 per second, throttle goes from idle to full in 2 s.
            throttle = Mathf.Clamp(throttle + Time.deltaTime*0.5f, 0f, 1f);
        }
        else if(Input.GetKey(KeyCode.X))
        {
            throttle = Mathf.Clamp(throttle - Time.deltaTime*0.5f, 0f, 1f);
        }
        

        // Sound mixing is skipped while starting or stopping, so the coroutines own source1 then.
        if(isRunning && !isStarting)
        {
            if(throttle <= 0.35f)
            {
                // Clips are swapped only on a band change, so Play does not restart every frame.
                if(source1.clip != idleSound)
                {
                    source1.clip = idleSound;
                    source1.Play();
                }

                if(source2.clip != lowSound)
                {
                    source2.clip = lowSound;
                    source2.Play();
                }

                // In the low band i runs from 0 to 1; throttle 0.175 gives idle volume 0.875 and
                // low volume 1.
                float i = throttle / 0.35f;

                source1.volume = 1f - i/4;
                source2.volume = i*2;
            }
            else if(throttle > 0.35f && throttle <= 0.85f)
            {

                if(source1.clip != lowSound)
                {
                    source1.clip = lowSound;
                    source1.Play();
                }

                if(source2.clip != midSound)
                {
                    source2.clip = midSound;
                    source2.Play();
                }

                // The offset is 0.25, not 0.35, so i starts at 0.2; throttle 0.6 gives volumes
                // 0.825 and 1.4.
                float i = (throttle-0.25f) / 0.5f;

                source1.volume = 1f - i/4;
                source2.volume = i*2;
            }
            else if(throttle > 0.85f)
            {

                if(source1.clip != midSound)
                {
                    source1.clip = midSound;
                    source1.Play();
                }

                if(source2.clip != highSound)
                {
                    source2.clip = highSound;
                    source2.Play();
                }

                // i runs from 0 at throttle 0.85 to 1 at full throttle.
                float i = (throttle-0.85f) / 0.15f;

                source1.volume = 1f - i/4;
                source2.volume = i*2;
            }

            for(int i = 0; i < exhaustFX.Length; i++)
            {
                var em = exhaustFX[i].emission;
                // Emission runs from 5 at zero throttle to 30 at full throttle.
                em.rateOverTimeMultiplier = 5f + throttle * 25f;
            }
        }
    }

    void FixedUpdate()
    {
        if(isRunning || isStarting)
        {
            // Each step closes a fixedDeltaTime fraction of the gap (2% at 0.02 s), never dropping
            // below idleRPM while starting, running or stopping.
            currentRPM = Mathf.Max(idleRPM, Mathf.Lerp(currentRPM, throttle*maxRPM, Time.fixedDeltaTime));
            propeller.ApplyThrust(currentRPM);
        }
    }
}
