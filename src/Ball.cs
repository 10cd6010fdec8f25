/*
 * Shows a player as a ball sprite with a death particle effect and a trail. Death hides the sprite
 * and plays the effect, while activation shows the sprite and hides the effect, so the two are not
 * seen together.
 */
using UnityEngine;

public class Ball : BaseVisualPlayer
{
    [SerializeField]
    private GameObject ball;
    [SerializeField]
    private SpriteRenderer ballRenderer;
    [SerializeField]
    private ParticleSystem dieFx;
    [SerializeField]
    private ParticleSystemRenderer dieFxRenderer;
    [SerializeField]
    private Animation anim;
    [SerializeField]
    private TrailRenderer trail;
    public override void PlayDeathAnimation()
    {
        ball.SetActive(false);
        dieFx.gameObject.SetActive(true);
        dieFx.Play(false);
    }
    public override void ActivateVisualPlayer()
    {
        ball.SetActive(true);
        dieFx.gameObject.SetActive(false);
    }

    public override void DeactivateVisualPlayer()
    {
        ball.SetActive(false);
    }

    public override void ChangeSkin(Sprite _newSprite, Texture _texture, Color _ballColor)
    {
        ballRenderer.sprite = _newSprite;
        dieFxRenderer.material.SetTexture("_MainTex", _texture);
        // A fully transparent color turns the trail off; any other alpha paints both ends of the
        // trail with that color.
        if (_ballColor.a == 0)
        {
            trail.gameObject.SetActive(false);
        }
        else
        {
            trail.gameObject.SetActive(true);
            trail.startColor = _ballColor;
            trail.endColor = _ballColor;
        }
    }

    public override void PlayRespawnAnimation()
    {
        // The animation is optional, so a respawn still shows the ball when none is set.
        if(anim != null)
        {
            anim.Play("RespawnBall");
        }
        ball.SetActive(true);
    }
}
