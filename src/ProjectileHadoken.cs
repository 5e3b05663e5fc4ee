/*
 * Drives a projectile that flies horizontally in its owner's facing direction. It sets its visuals
 * by that direction and applies its trigger to opposing pawns it touches.
 */
using UnityEngine;

public class ProjectileHadoken : Projectile
{
	public float speed;

	public ProjectileHadoken()
	{
	}

	public override void Start()
	{
		base.Start();
		this.airTime = 2f;
		float velocityX = this.speed;
		// A flipped owner sends the projectile left; for example, a speed of 8 becomes a velocity
		// of -8.
		if (this.owner.shouldFlipFacingDirection)
		{
			velocityX = velocityX * -1f;
		}
		base.rigidbody.velocity = new Vector3(velocityX, 0f, 0f);
		tk2dAnimatedSprite componentInChildren = base.GetComponentInChildren<tk2dAnimatedSprite>();
		if (componentInChildren)
		{
			if (base.rigidbody.velocity.x < 0f)
			{
				// Negating the x scale mirrors the sprite when it moves left.
				componentInChildren.transform.localScale = new Vector3(-1f * componentInChildren.transform.localScale.x, componentInChildren.transform.localScale.y, componentInChildren.transform.localScale.z);
			}
		}
		TrailRenderer trailRenderer = base.GetComponentInChildren<TrailRenderer>();
		if (trailRenderer)
		{
			trailRenderer.transform.localPosition = new Vector3(trailRenderer.transform.localPosition.x, trailRenderer.transform.localPosition.y, trailRenderer.transform.localPosition.z + 0.1f);
		}
		// Sprite and particles start at the owner's effect locator named by the animation event.
		Vector3 sfxPosition = Helper.FindPawnSfxPosition(this.owner, this.animationEventInfo.locatorName);
		componentInChildren.transform.position = sfxPosition;
		ParticleSystem particleSystem = base.GetComponentInChildren<ParticleSystem>();
		if (particleSystem)
		{
			particleSystem.transform.position = sfxPosition;
			if (base.rigidbody.velocity.x < 0f)
			{
				particleSystem.transform.Rotate(new Vector3(0f, 180f, 0f));
			}
		}
		Pawn.LoadSfx("HitSprite", base.transform);
	}

	public override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		if (other.transform.parent)
		{
			if (other.transform.parent.gameObject)
			{
				Pawn component = other.transform.parent.gameObject.GetComponent<Pawn>();
				if (component)
				{
					if (component.isEnemy != this.owner.isEnemy)
					{
						bool flag = true;
						// Unless the trigger affects the back, pawns behind the owner are skipped.
						// An unflipped owner skips any pawn whose x is less than the owner's x,
						// measured from the owner rather than the projectile.
						if (!this.triggerInfo.affectsBack)
						{
							if (!this.owner.shouldFlipFacingDirection)
							{
								if (component.transform.position.x < this.owner.transform.position.x)
								{
									flag = false;
								}
							}
							else if (component.transform.position.x > this.owner.transform.position.x)
							{
								flag = false;
							}
						}
						if (flag)
						{
							Hitable hitable = component.GetComponent<Hitable>();
							if (this.triggerInfo.IsTargetValid(hitable))
							{
								Hitable projectileHitable = base.GetComponent<Hitable>();
								// Damage uses the owner's PowerMove modifier.
								this.triggerInfo.ApplyTrigger(projectileHitable, hitable, this.animInfo, true, this.animationEventInfo, this.owner.GetDamageModifier(Pawn.AttackType.PowerMove));
							}
						}
					}
				}
			}
		}
	}
}
