using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnscaledParticle : MonoBehaviour {
    ParticleSystem particle;

    double lastTime;

    public bool OnlyDeactivate; 

    private void Awake() {
        particle = GetComponent<ParticleSystem>();
    }

    private void Start() {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update() {
        float delta = Time.realtimeSinceStartup - (float)lastTime;

        // Simulate with restart false continues from the current state by real elapsed seconds, so
        // the effect advances while timeScale is zero.
        particle.Simulate(delta, true, false);

        lastTime = Time.realtimeSinceStartup;
    }

    private void OnEnable() {
        StartCoroutine("DestroyAfterSecond");
    }

    IEnumerator DestroyAfterSecond()
    {
        // Realtime wait, so destruction (or only deactivation, with OnlyDeactivate) still happens one
        // second after enabling even when game time is paused.
        yield return new WaitForSecondsRealtime(1f);

        if (OnlyDeactivate)
            gameObject.SetActive(false);
        else
            Destroy(gameObject);
    }
}
