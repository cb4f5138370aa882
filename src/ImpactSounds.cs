/*
 * Picks impact and splash clip names from impactType once in Start, then plays them through
 * AudioManager at this object's position on collisions and on the OnBecameSubmerged message,
 * choosing light or heavy by speed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Buoyancy))]
public class ImpactSounds : MonoBehaviour
{
    public ImpactType impactType;
    Rigidbody _rigidbody;
    string lightImpact;
    string heavyImpact;
    string lightSpash;
    string heavySplash;

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        // Small and Large differ only in the heavy splash, while Ball and Soft change the impact
        // clip; every enum member has a branch, so all four names get set.
        if (impactType == ImpactType.Small)
        {
            lightImpact = "ImpactMud";
            heavyImpact = "ImpactMud";
            lightSpash = "TinySplash";
            heavySplash = "MediumSplash";
        }
        else if (impactType == ImpactType.Large)
        {
            lightImpact = "ImpactMud";
            heavyImpact = "ImpactMud";
            lightSpash = "TinySplash";
            heavySplash = "LargeSplash";
        }
        else if (impactType == ImpactType.Ball)
        {
            lightImpact = "ball_impact";
            heavyImpact = "ball_impact";
            lightSpash = "TinySplash";
            heavySplash = "LargeSplash";
        }
        else if (impactType == ImpactType.Soft)
        {
            lightImpact = "CarpetLanding";
            heavyImpact = "CarpetLanding";
            lightSpash = "TinySplash";
            heavySplash = "LargeSplash";
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // A Ball hitting a collider whose shared physic material is named Cloth takes only this
        // branch: above speed 3 it plays ImpactCloth, and below that nothing plays, because the
        // generic branches are skipped.
        if (col.collider.sharedMaterial != null && impactType == ImpactType.Ball && col.collider.sharedMaterial.name == "Cloth")
        {
            if (col.relativeVelocity.magnitude > 3)
            {
                AudioManager.Play("ImpactCloth", transform.position);
            }
        }
        else if (col.relativeVelocity.magnitude > 5f)
        {
            AudioManager.Play(heavyImpact, transform.position);
        }
        else if (col.relativeVelocity.magnitude > 2f)
        {
            AudioManager.Play(lightImpact, transform.position);
        }
    }

    private void OnBecameSubmerged()
    {
        // Uses the rigidbody's own speed rather than a collision speed: 4 gives heavySplash, 2
        // gives lightSpash and 0.5 gives none.
        if (_rigidbody.velocity.magnitude > 3)
        {
            AudioManager.Play(heavySplash, transform.position);
        }
        else if (_rigidbody.velocity.magnitude > 1)
        {
            AudioManager.Play(lightSpash, transform.position);
        }
    }

    public enum ImpactType
    {
        Small,
        Large,
        Ball,
        Soft
    }
}
