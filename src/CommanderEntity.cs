/*
 * Represents a player's commander as a combat entity built from equipment card data. The
 * constructor loads the card's mesh and, when the mesh loads, adds a tag component and a box
 * collider to it. setPosition then places and rotates the commander for its side, puts every model
 * part on the game layer and shows the health bar. die removes status effects, marks the commander
 * dead, swaps in a death mesh and passes RemoveCallback to the controller's death scene.
 */
using UnityEngine;

public class CommanderEntity : CombatEntity {
    protected float angleOffset = 0;
    protected Tyrant.Data.Card cardInfo = null;

    public CommanderEntity(string ownerID, int cardUID, int cardID, string name, int maxHealth, int equipmentID) :
        base(ownerID, cardUID
    ) {
        cardName = name;
        health =  this.maxHealth = maxHealth;

        mesh = new MeshAsset();

        cardInfo = Managers.Card.GetCardByID(cardID); //Equipment info
        mesh.loadMesh(cardInfo.MeshName, cardInfo.BundleID, root.transform);
        // Runs before the null check below, and is skipped when the mesh load fails.
        if (mesh.getGameObject() != null)
            mesh.getGameObject().transform.localScale = 2.0f * Vector3.one;
        maxTurns = 0;
        speed = 60f;
        isDead = false;
        if (mesh.getGameObject() != null) {
            CommanderComponent comp = mesh.getGameObject().AddComponent<CommanderComponent>();
            comp.equipmentID = equipmentID;
            // The collider is 8 by 4 by 8 with its center lifted 2 units, so its bottom face is
            // level with the model's origin.
            BoxCollider boxTarget = (BoxCollider)mesh.getGameObject().AddComponent("BoxCollider");
            boxTarget.size = new Vector3(8, 4, 8);
            boxTarget.center = new Vector3(0, 2, 0);
        }
    }

    public void handleNewTurn() {
        return;
    }

    protected override Vector3 getHealthBarScale() {
        return new Vector3(2f, 1.5f, 1);
    }

    public void openHatch() {
    }

    /// <summary>
    /// Commanders have no turret to turn: the callback runs at once, and target and duration are
    /// ignored.
    /// </summary>
    public override void pointTurretAt(CombatEntity target, float duration, System.Action onPointingAt = null) {
        if (onPointingAt != null) {
            onPointingAt();
        }
    }

    public void setPosition(bool isAttacker) {
        if (mesh == null)
            return;

        this.isAttacker = isAttacker;

        // The attacker faces 180 + angle and the defender 180 - angle, so an angle of 20 gives 200
        // and 160 degrees; Rotate adds to the current rotation.
        float angleLimit = cardInfo.angle;
        if (isAttacker) {
            root.transform.localPosition = getStartLocation(2f, 1.5f, isAttacker);
            root.transform.Rotate(new Vector3(0, 180 + angleLimit, 0));
        } else {
            root.transform.localPosition = getStartLocation(2f, 1.5f, isAttacker);
            root.transform.Rotate(new Vector3(0, 180 - angleLimit, 0));
        }

        root.layer = LayerMask.NameToLayer("GameMain");
        if (mesh.getGameObject() != null) {
            // Passing true includes inactive children, so every part of the model gets the layer.
            foreach (Transform t in mesh.getGameObject().GetComponentsInChildren<Transform>(true)) {
                t.gameObject.layer = root.layer;
            }
        }

        isInBattle = true;
        showHealthBar();
    }

    public override void die() {

        removeAllStatusEffects();
        isDead = true;//This will help avoid QCT from being retargetted to dying target
        removeAllStatusEffects();
        mesh.loadMesh("commandcenter_death", 0, root.transform);
        updateLayer();
        // The removal broadcast goes out only when the death scene calls RemoveCallback.
        controller.EpicDeathScene(this, RemoveCallback);
    }

    public void RemoveCallback() {
        Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_REMOVED", this);
    }

    public override void loop(float timeElapsed) {
        if (mesh == null)
            return;

        base.loop(timeElapsed);
    }
}
