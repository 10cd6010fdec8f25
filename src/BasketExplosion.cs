using UnityEngine;
/// <summary>
/// this one explodes the basket in paint pieces, all chunked up and pieced together in one particle system
/// </summary>
public class BasketExplosion : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem explodeParticle;
    [SerializeField]
    private ParticleSystemRenderer particleRender;
    [SerializeField]
    private Texture defaultExplosionTex;

    private void Start()
    {
        // Subscribed in Start, so explosions raised before Start has run are missed.
        EventManager.Instance.onRimExplode += OnRimExplode;
    }

    /// <summary>
    /// activate!
    /// </summary>
    /// <param name="_explodePos">the pos of the explosion</param>
    /// <param name="_tex">the texture of the player, so the same paint is on the explosions</param>
    void OnRimExplode(Vector3 _explodePos,Texture _tex)
    {
        // Setting a texture through .material changes this renderer's own material instance, not
        // the shared asset.
        if (_tex != null)
            particleRender.material.SetTexture("_MainTex", _tex);
        else
            particleRender.material.SetTexture("_MainTex", defaultExplosionTex);
        explodeParticle.transform.position = _explodePos;
        // Activated before Play, because the particle object may start inactive.
        explodeParticle.gameObject.SetActive(true);
        explodeParticle.Play();
    }
}
