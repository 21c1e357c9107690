/*
 * Each frame pushes alpha into the material's _Alpha shader property.
 */
using UnityEngine;

public class AnimateMatAlpha : MonoBehaviour 
{
    [Range(0f, 1f)]
    public float alpha;
    public Material alphaMat;

    void Update()
    {
        alphaMat.SetFloat("_Alpha", alpha);
    }	
}
