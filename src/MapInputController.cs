/*
 * Routes map taps and input callbacks to one receiver among the configured MapInputInterface
 * handlers. It listens to FingerGestures taps only while enabled and drops taps that land on a
 * tk2dButton. A tap on a battle button becomes a battle selection, and a tap on an object named
 * "MoreInfo" becomes a more-info request. When several battle buttons share a parent, repeated
 * taps cycle through them by moving which one has its collider enabled. Each MapInputInterface
 * callback goes to the receiver picked by FindReceiver and is dropped when none is picked.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;

public class MapInputController : MapInputInterface
{
    [SerializeField]
    private MapCameraController mapCamera;
    [SerializeField]
    private MapInputInterface[] receivers;

    /// <summary>
    /// There is no reticle of its own. The base selectedButton setter would dereference this, and
    /// this class never assigns selectedButton.
    /// </summary>
    public override ParticleSystemController SelectionReticle
    {
        get
        {
            return null;
        }
    }

    protected override float SelectionReticleScale
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Returns false while the component is disabled. Otherwise it scans every entry and keeps the
    /// last one active in the hierarchy, so later entries win: with entries 0 and 2 active, entry 2
    /// receives the input.
    /// </summary>
    bool FindReceiver(out MapInputInterface receiver)
    {
        receiver = null;

        if (!enabled)
        {
            return false;
        }

        for (int i = 0; i < receivers.Length; ++i) {
            if (receivers[i].gameObject.activeInHierarchy) {
                receiver = receivers[i];
            }
        }

        return receiver != null;
    }

	void OnEnable() {
        FingerGestures.OnFingerTap += OnFingerTap;
	}

    void OnDisable() {
        FingerGestures.OnFingerTap -= OnFingerTap;
    }

    protected void OnFingerTap(int fingerIndex, Vector2 fingerPos) {
        // UI buttons are picked through the main camera and battles through the map camera; a tap
        // on a UI button is not passed through to the map.
        tk2dButton tk2dButton = ScreenUtil.PickComponent<tk2dButton>(fingerPos, Camera.main);
        if (tk2dButton != null)
        {
            return;
        }

        BattleButton battleButton = ScreenUtil.PickComponent<BattleButton>(fingerPos, mapCamera.camera);
        if (battleButton != null) {
            //Multi state battle select
            if(battleButton.transform.parent.GetComponentsInChildren<BattleButton>().Length > 1) {
                List<BattleButton> others = new List<BattleButton>(battleButton.transform.parent.GetComponentsInChildren<BattleButton>());
                int subIndex = (others.IndexOf(battleButton) + 1) % others.Count;
                others[subIndex].collider.enabled = true;
                battleButton.collider.enabled = false;

                MapInputInterface receiver;
                if (FindReceiver(out receiver)) {
                    if (receiver.selectedButton == battleButton)
                    {
                        battleButton = others[subIndex];
                    }
                }
            }
            OnSelectBattle(battleButton);
        }

        // Checked separately from the battle pick, with only the object's name compared.
        Transform moreInfo = ScreenUtil.PickComponent<Transform>(fingerPos, mapCamera.camera);
        if (moreInfo != null && moreInfo.name == "MoreInfo") {
            OnRequestMoreInfo();
        }
    }

    public override void OnConfirm() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnConfirm();
        }
    }

    public override void OnExit() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnExit();
        }
    }

    public override void OnDoAction() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnDoAction();
        }
    }

    public override void OnTapLeft() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnTapLeft();
        }
    }

    public override void OnTapRight() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnTapRight();
        }
    }

    public override void OnSelectBattle(BattleButton selected) {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            // Tapping the button that is already selected does nothing.
            if (receiver.selectedButton != selected)
            { 
                receiver.OnSelectBattle(selected);
            }
        }
    }

    public override void OnRequestMoreInfo() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnRequestMoreInfo();
        }
    }

    public override void OnSquadRepairComplete() {
        MapInputInterface receiver;
        if (FindReceiver(out receiver)) {
            receiver.OnSquadRepairComplete();
        }
    }
}
