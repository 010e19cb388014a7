/*
 * Shows a list of received unit cards in a grid, then reveals them one by one with crate-drop
 * animations. ShowUnits opens the popup, fills the grid and restarts the DoCrateDrops coroutine.
 * That coroutine hides the portrait and frame of each active thumbnail, waits a frame, then starts
 * a drop every 0.2 seconds. Each drop's callbacks show the portrait and then scale the frame in.
 * The buy-again button stays hidden until the last drop has been started.
 */
using DorvaDex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReceiveMultipleUnits : Popup {
    [SerializeField]
    SwipeGrid unitsGrid = null;
    [SerializeField]
    CrateDrop crateDrop = null;
    [SerializeField]
    Proxy_ReceiveUnitsButtons proxyReceiveUnitsButtons = null;

    public static ReceiveMultipleUnits Instantiate() {
        GameObject prefab = Resources.Load<GameObject>("Popups/ReceiveMultipleUnits");
        return DorvaDex.AbstractManagers.Popup.LoadPopup(prefab).GetComponent<ReceiveMultipleUnits>();
    }

    /// <summary>
    /// Resolved through the serialized proxy relative to this popup's transform on every access.
    /// </summary>
    ReceiveUnitsButtons receiveUnitsButtons {
        get { return proxyReceiveUnitsButtons.Reference(transform); }
    }

    public void ShowUnits(List<ServiceCardData> cards) {
        show();
        unitsGrid.RefreshData(cards.convertDataList<ServiceCardData>());

        // Stopping first means a second ShowUnits call restarts the reveal instead of running two
        // sequences over the same thumbnails.
        StopAllCoroutines();
        StartCoroutine(DoCrateDrops());
    }

    IEnumerator DoCrateDrops() {
        receiveUnitsButtons.Refresh();

        if (unitsGrid.transform.childCount == 0) { yield return null; }

        List<UnitInfoThumbnail> thumbs = new List<UnitInfoThumbnail>(unitsGrid.transform.childCount);
        List<CrateDrop> crates = new List<CrateDrop>(unitsGrid.transform.childCount);

        foreach(Transform t in unitsGrid.transform) {
            if(!t.gameObject.activeInHierarchy) { continue; }
            UnitInfoThumbnail thumb = t.GetComponent<UnitInfoThumbnail>();
            thumb.PortraitTransform.gameObject.SetActive(false);
            thumb.FrameSlot.SetActive(false);

            // Inserting at the front reverses grid order, so active children A, B, C give thumbs
            // [C, B, A] and drops start from the last child.
            thumbs.Insert(0, thumb);

            CrateDrop crate = thumb.GetComponentInChildren<CrateDrop>();
            if (crate) {
                crate.Clear();
                crates.Insert(0, crate);
            }
        }

        // One frame passes with everything hidden before the first drop starts.
        yield return null;
       
        int thumbIndex = 0;
        while (thumbIndex < thumbs.Count) {
            // The local i is taken when body runs, so the drop callbacks, which fire later, still
            // point at this thumbnail after thumbIndex moves on.
            System.Action body = () => {
                int i = thumbIndex;

                CrateDrop cr;
                // Crates found under the thumbnails are reused; only when none were found is a
                // fresh copy of the serialized prefab made per thumbnail.
                if (crates.Count > 0)
                    cr = crates[i];
                else
                    cr = UnityEngine.Object.Instantiate(crateDrop) as CrateDrop;

                cr.transform.parent = thumbs[i].transform;
                cr.transform.localPosition = thumbs[i].transform.Find("UnitTransform").localPosition ;
                cr.BeginDrop(thumbs[i].card, (x) => {
                    thumbs[i].PortraitTransform.gameObject.SetActive(true);
                },
                () => {
                    thumbs[i].FrameSlot.SetActive(true);
                    iTween.ScaleFrom(thumbs[i].FrameSlot, Vector3.zero, 0.3f);
                }, true);
            };
            body();

            yield return new WaitForSeconds(0.2f);
            thumbIndex++;
        }
        // Refresh hid the buy button at the start, and it is shown again only here, after every
        // drop has begun.
        receiveUnitsButtons.EnableBuyButton(true);
    }
}
