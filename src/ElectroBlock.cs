/*
 * Drives an electric hazard that fires on one step of a repeating three-step cycle. StartSimulate
 * resets the counter and starts Simulation, which restarts itself after each step. In trace mode
 * each step waits until GameFlow sets TracertyStep and clears that flag at the end. The loop ends
 * when GameFlow returns to Init or when StopSimulate stops all coroutines.
 */
using UnityEngine;
using System.Collections;

public class ElectroBlock : MonoBehaviour {

    public ParticleSystem CurrentElectro;
    bool InTheGame;
    GameFlow MainFlow;
    int CurrentEmitter = 1;
    public int EmitterDelay;
    public bool ElectroActive;
    AudioSource ElectroSoundSource;

    void Start()
    {
        // Requires scene objects named ElectroSoundSource and GameFlow; otherwise these lookups
        // fail.
        ElectroSoundSource = GameObject.Find("ElectroSoundSource").GetComponent<AudioSource>();
        MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
    }

    public void StartSimulate()
    {
        CurrentEmitter = 1;
        StartCoroutine(Simulation());
    }

    IEnumerator Simulation()
    {
        if (MainFlow.TracertyStart)
        {
            while (!MainFlow.TracertyStep)
            {
                yield return new WaitForEndOfFrame();
            }
        }
       
        // An EmitterDelay outside 1 to 3 never matches the counter, so the block never fires.
        if (CurrentEmitter == EmitterDelay)
        {
            ElectroActive = true;

            if (!ElectroSoundSource.isPlaying && ResourcesCache.SoundOn)
            {
                ElectroSoundSource.PlayOneShot(ResourcesCache.ElectroShock);
            }

            CurrentElectro.Play();
        }

        yield return new WaitForSeconds(ResourcesCache.CourutineTime);

       CurrentElectro.Stop();
       ElectroActive = false;

        CurrentEmitter++;
        // The counter runs 1, 2, 3, 1. With EmitterDelay 2, the block fires on the second step of
        // every three.
        if (CurrentEmitter > 3)
        {
            CurrentEmitter = 1;
        }

        if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Init)
        {
            StopSimulate();
            yield break;
        }

        // Clearing the step flag makes the next Simulation wait until GameFlow sets it again.
        if (MainFlow.TracertyStep && MainFlow.TracertyStart)
        {
            MainFlow.TracertyStep = false;
        }

        StartCoroutine(Simulation());
    }

    public void StopSimulate()
    {
        ElectroSoundSource.Stop();
        CurrentElectro.Stop();
        ElectroActive = false;

        CurrentEmitter = 1;
        StopAllCoroutines();
    }

	// Update is called once per frame
	void Update () {
	
	}
}
