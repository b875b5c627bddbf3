/*
 * Plays an effect's Animator trigger and ParticleSystem. For non-looping particles, it later hands
 * itself back through the static VFXCollect callback, which VFXManager assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class VFXController : MonoBehaviour
{
    public VFXName vFXName;
    Animator vfxAnimator;
    ParticleSystem particle;
    public static System.Action<VFXController> VFXCollect;
    static readonly int Play = Animator.StringToHash("Play");
    public void Init() {
        vfxAnimator = GetComponent<Animator>();
        particle = GetComponent<ParticleSystem>();
    }
    public void ShowVFX() {
        if(vfxAnimator != null) {
            vfxAnimator.SetTrigger(Play);
        }
        if(particle == null)
            return;
        particle.Play();
        if(particle.loop == true) {
            return;
        }
        // Cancels any pending close, so a reused effect waits out a fresh timer. With duration 1 s
        // and startLifetime 0.5 s, it is collected 1.5 s after playing.
        StopAllCoroutines();
        StartCoroutine(CloseVFX());
    }
    IEnumerator CloseVFX() {
        float delayTime = particle.duration + particle.startLifetime;
        yield return new WaitForSeconds(delayTime);
        CollectVFX();
    }
    public void CollectVFX() {
        VFXCollect(this);
    }
}
