/*
 * Adds animated texture children to a particle group. They are hidden on Start and on each Play,
 * shown on Stop, and paused or resumed together with the group. StartFlashing rewinds each texture
 * to time zero, shows it and resumes it, so the flash always plays from the beginning.
 */
using UnityEngine;

public class ShieldView : ParticleGroup
{
	public AnimatedTextureUV[] animatedTextures;

    override public void Start()
    {
		InitProperties();

		//shut off all the textures
        for (int i=0; i<animatedTextures.Length; i++)
            animatedTextures[i].gameObject.SetActive(false);
    }

    override public void Play()
    {
        base.Play();
        //Hack to turn them off if they are on
        for (int i=0; i<animatedTextures.Length; i++)
            animatedTextures[i].gameObject.SetActive(false);
    }

    override public void Resume()
    {
        base.Resume();
        for (int i=0; i<animatedTextures.Length; i++)
            animatedTextures[i].Resume();
    }

    override public void Pause()
    {
        base.Pause();
        for (int i=0; i<animatedTextures.Length; i++)
            animatedTextures[i].Pause();
    }

    override public void Stop()
    {
        base.Stop();
        // Stop can run before Start has called InitProperties, so it calls InitProperties here
        // when the array is still null.
        if (animatedTextures == null) { InitProperties(); }
        for (int i=0; i<animatedTextures.Length; i++)
            animatedTextures[i].gameObject.SetActive(true);
    }

    public void StartFlashing()
    {
        for (int i=0; i<animatedTextures.Length; i++)
        {
            animatedTextures[i].time = 0;
            animatedTextures[i].gameObject.SetActive(true);
            animatedTextures[i].Resume();
        }
    }
}
