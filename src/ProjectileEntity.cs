/*
 * Moves a visual skill effect from a start point toward a target entity and, on arrival or
 * timeout, tears it down and tells its parent skill to finish. init loads the effect and aims it
 * at the target's hull point. One of setDirect, setMissile, setEmitter or setLine then picks how
 * loop animates it. Each loop frame re-reads the target's hull point, so a moving target is
 * followed. The static counter gives every projectile a distinct UID.
 */
using UnityEngine;
using Tyrant.Utils;

public class ProjectileEntity : Entity {
    protected const int THRESHOLD = 25;

    public enum TrajectoryType {
        DIRECT,
        MISSILE,
        LINE_RENDERER,
        NONE
    }

    protected static int COUNT = 0;

    protected Transform effect = null;

    protected CombatEntity actor;
    protected CombatEntity target;
    protected Vector3 destPos;

    protected float speed;

    /// <summary>
    /// This is the lifetime cap in seconds: loop ends the projectile once time reaches it, even if
    /// it has not arrived.
    /// </summary>
    protected float DURATION = 3.0f;
    protected float mainDuration = 1.0f;
    protected float angleSpeed;
    protected float angleVelocity;
    protected TrajectoryType trajectory;

    protected CombatSkill parentEffect;
    protected float time = 0;

    public ProjectileEntity() {
        COUNT++;
        UID = "projectile" + COUNT;
    }

    public ProjectileEntity(CombatSkill parentEffect, CombatEntity target, string effectName, Vector3 startPos) {
        COUNT++;
        UID = "projectile" + COUNT;
        init(parentEffect, target, effectName, startPos);
    }

    public void init(CombatSkill parentEffect, CombatEntity target, string effectName, Vector3 startPos) {
        this.parentEffect = parentEffect;
        this.target = target;
        trajectory = TrajectoryType.DIRECT;
        speed = 1.0f;
        effect = Managers.Effects.GetInstance(TEffect.Skill, effectName);
        if (effect == null) {
            return;
        }
        // Emission stays off while the effect is reparented and moved, then is turned back on at
        // the start point.
        showAllEmitters(false);
        effect.parent = target.getParent();
        ScreenUtil.setToLayer(effect.gameObject, LayerMask.NameToLayer("GameAux1"));

        effect.position = startPos;
        destPos = target.getHullPoint();
        showAllEmitters(true);
    }

    public void setActor(CombatEntity actor) {
        this.actor = actor;
    }

    public void setDirect(float speed) {
        trajectory = TrajectoryType.DIRECT;
        this.speed = speed;
    }

    public void setMissile(float angleSpeed, float speed, float angleVelocity) {
        trajectory = TrajectoryType.MISSILE;
        this.speed = speed;
        this.angleSpeed = angleSpeed;
        this.angleVelocity = angleVelocity;
        // Missiles start pointing straight up and curve toward the target in loop.
        effect.forward = Vector3.up;
    }

    public void setEmitter(Transform parent, float duration) {
        DURATION = duration;
        trajectory = TrajectoryType.NONE;
        if (actor == null) {
            Debug.LogWarning("Error: attacker is missing");
            return;
        }

        // setActor must be called first; the effect is turned 90 degrees one way for attackers and
        // the other way for defenders.
        effect.Rotate(0, actor.isAttacker ? 90 : -90, 0);

        showAllEmitters(true);
    }

    public void setLine(float mainDuration, float endDuration) {
        // Total lifetime covers the main phase plus the closing phase, so 1.0 + 0.5 gives 1.5
        // seconds.
        DURATION = mainDuration + endDuration;
        this.mainDuration = mainDuration;
        trajectory = TrajectoryType.LINE_RENDERER;

        LineRenderer line = effect.GetComponent<LineRenderer>();
        if (line != null) {
            line.SetPosition(0, effect.position);
            line.SetPosition(1, target.getHullPoint());
        }
        showAllEmitters(true);
    }

    public override void loop(float timeElapsed) {
        destPos = target.getHullPoint();

        Vector3 gap = destPos - effect.position;
        time += timeElapsed;
        // Arrival or timeout is checked before moving, so the frame that ends the projectile does
        // no movement.
        if (gap.magnitude < ProjectileEntity.THRESHOLD || time >= DURATION) {
            onDestroy();
            return;
        }

        float distance = speed * timeElapsed;

        switch (trajectory) {
        case TrajectoryType.DIRECT:
            // Steps speed times elapsed toward the target but never past it: with 10 units left
            // and a step of 30, it moves only the 10.
            if (gap.magnitude > distance) {
                gap.Normalize();
                gap *= distance;
            }
            effect.Translate(gap, Space.World);
            break;
        case TrajectoryType.MISSILE:
            Quaternion rotation = Quaternion.LookRotation(gap);
            float angleOffset = Vector3.Angle(gap, effect.forward);
            if (angleOffset > 1) {
                // Turns toward the target only when more than 1 degree off, at a rate that grows
                // each frame by angleVelocity, and always moves forward along its own facing.
                effect.rotation = Quaternion.Slerp(effect.rotation, rotation, timeElapsed * angleSpeed);
            }
            angleSpeed += angleVelocity * timeElapsed;
            gap = effect.forward;
            if (gap.magnitude > distance) {
                gap.Normalize();
                gap *= distance;
            }
            effect.Translate(Vector3.forward * distance);
            break;
        case TrajectoryType.LINE_RENDERER:
            LineRenderer line = effect.GetComponent<LineRenderer>();
            if (line != null) {
                if (time > mainDuration) {
                    // After the main phase, the line's start slides toward the target: halfway
                    // through the closing phase it sits midway between the effect and the hull
                    // point.
                    float percent = (time - mainDuration) / (DURATION - mainDuration);

                    //For the last part of the LR, move the starting point towards the target so we can really see the end effect.
                    line.SetPosition(0, (effect.position * (1.0f - percent)) + (target.getHullPoint() * percent));
                } else if (actor != null) {
                    line.SetPosition(0, actor.getWeaponPoint());
                }
            }
            break;
        }
    }

    public void onDestroy() {
        showAllEmitters(false);
        showLights(false);
        // The effect object is destroyed after 2 seconds, once emission and lights are already
        // off.
        GameObject.Destroy(effect.gameObject, 2.0f);
        Managers.Entity.removeEntity(this);

        if (parentEffect != null) {
            parentEffect.finishSkill(target);
        }
    }

    private void showAllEmitters(bool active) {
        ParticleSystem[] emitters = effect.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in emitters) {
            item.enableEmission = active;
        }
        LineRenderer[] lines = effect.gameObject.GetComponents<LineRenderer>();
        foreach (var line in lines) {
            line.gameObject.SetActive(active);
        }
    }
    private void showLights(bool active)
    {
        Light[] lights = effect.gameObject.GetComponentsInChildren<Light>();
        foreach (var item in lights)
        {
            item.gameObject.SetActive(active);
        }
    }
}
