using UnityEngine;

//Set render queue of material at arbitrary time
public class SetRenderQueue : MonoBehaviour
{
	Material mMat; //Material of object
	/// <summary>
	/// 3000 is Unity's Transparent queue.
	/// </summary>
	public int renderQueue = 3000;
	
	void Start()
	{
		//Gets material
		Renderer renderer = this.GetComponent<Renderer>();
		if (renderer == null){
			ParticleSystem particleSystem = this.GetComponent<ParticleSystem>();
			if (particleSystem != null){
				renderer = particleSystem.GetComponent<Renderer>();
			}
		}
		if (renderer != null){
			// Copies the shared material so the queue change affects only this renderer.
			mMat = new Material(renderer.sharedMaterial);
			mMat.renderQueue = renderQueue;
			renderer.material = mMat;
		}
	}
	
	/// <summary>
	/// mMat stays null when no renderer was found, so this throws every frame in that case.
	/// </summary>
	void Update()
	{
		//Set render queue constantly for editor testing. Not required at runtime.
		mMat.renderQueue = renderQueue;
	}

	void OnDestroy()
	{
		if (mMat != null)
		{
			Destroy(mMat);
		}
	}
}
