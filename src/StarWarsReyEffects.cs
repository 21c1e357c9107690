using UnityEngine;

public class StarWarsReyEffects : MonoBehaviour
{
    /// <summary>
    /// Pushed into the Animator after every change, so the parameters always match these fields.
    /// </summary>
    private int countL3;
    private int countL5;

    public AudioClip loopAudio2;
    public AudioClip loopAudio3;
    public AudioClip loopAudio4;
    public AudioClip loopAudio5;
    public AudioClip loopAudio6;
    public AudioClip landingSound;
    public AudioClip[] laserAudios;

    public AudioSource loopAudioSource;
    public ParticleSystem speederDust;

    public Transform rightBlasterTransform;
    public GameObject blasterBoltPrefab;

    /// <summary>
    /// disable copyright notice when effects disabled, to prevent popup after scanning the star wars poster, otherwise it is triggered as soon as the effects start.
    /// </summary>
    void OnDisable()
    {
        MySingleton<MasterController>.instance.copyrightController.Show(false);
    }
    void OnEnable()
    {
        // Shows the notice for as long as the effects stay enabled; OnDisable hides it again.
        MySingleton<MasterController>.instance.copyrightController.Show(true);
    }



    /// <summary>
    /// laserIndex indexes laserAudios and must be in range. The bolt gets no direction flag, so it
    /// moves however the prefab's own components move it.
    /// </summary>
    public void AnimEvent_FireBlaster(int laserIndex)
    {
        var item = Instantiate(blasterBoltPrefab, rightBlasterTransform.position, rightBlasterTransform.rotation) as GameObject;
        item.transform.parent = transform;
        PlayLaserSound(laserIndex);
    }


    public void AnimEvent_FadeInBackground()
    {
        GetComponent<MaterialFade>().TriggerFadeIn();
    }


    public void AnimEvent_FadeOutBackground()
    {
        GetComponent<MaterialFade>().TriggerFadeOut();
    }


    /// <summary>
    /// Sets both counters to 0 and writes the zeros to the Animator.
    /// </summary>
    public void AnimEvent_ResetAllCounts()
    {
        countL3 = 0;
        countL5 = 0;
        GetComponent<Animator>().SetInteger("countL3", countL3);
        GetComponent<Animator>().SetInteger("countL5", countL5);
    }

    public void AnimationEvent_PlayLandingSound()
    {
        loopAudioSource.PlayOneShot(landingSound);
    }

    public void PlayLaserSound(int laserIndex)
    {
        loopAudioSource.PlayOneShot(laserAudios[laserIndex]);
    }

    /// <summary>
    /// Example: the third call since a reset sets countL3 to 3 in both the field and the Animator.
    /// </summary>
    public void AnimEvent_CountL3()
    {
        countL3++;
        GetComponent<Animator>().SetInteger("countL3", countL3);
    }

    public void AnimEvent_CountL5()
    {
        countL5++;
        GetComponent<Animator>().SetInteger("countL5", countL5);
    }

    public void AnimEvent_PlayAudioForLoop(int loopId)
    {
        AudioClip clip;
        // Ids 2 to 6 pick the matching clip; any other id, such as 1 or 7, falls back to
        // loopAudio2.
        switch (loopId)
        {
            case 2:
                clip = loopAudio2;
                break;
            case 3:
                clip = loopAudio3;
                break;
            case 4:
                clip = loopAudio4;
                break;
            case 5:
                clip = loopAudio5;
                break;
            case 6:
                clip = loopAudio6;
                break;
            default:
                clip = loopAudio2;
                break;
        }
        loopAudioSource.clip = clip;
        // Points the PauseAnimator's idle source at loopAudioSource, so PlayIdleSound plays the
        // clip just assigned.
        GetComponent<PauseAnimator>().idleAudio = loopAudioSource;
        GetComponent<PauseAnimator>().PlayIdleSound();
    }

    public void AnimEvent_PlaySpeedDust()
    {
        // Rewinds to time 0 and re-enables emission before Play, undoing the emission switch-off
        // in AnimEvent_ClearSpeedDust.
        speederDust.time = 0f;
        speederDust.enableEmission = true;
        speederDust.Play(true);
    }

    public void AnimEvent_ClearSpeedDust()
    {
        Debug.Log("clearing");
        // Only emission stops; particles already alive finish their lifetime.
        speederDust.enableEmission = false;
    }
}
