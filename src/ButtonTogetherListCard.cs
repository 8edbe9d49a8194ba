/*
 * Handles a row of six card-type buttons. A click chooses a slot from the clicked object's name,
 * moves the shared highlight sprite onto that button, and passes the slot's number from 1 to 6 to
 * ControlsNapTheCao.It.changeType. That Start must already have run so that It is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonTogetherListCard : MonoBehaviour {
    public UIButton[] lstButton;
    public UI2DSprite img_active;

    private static Dictionary<string, int> buttonIndex = new Dictionary<string, int>() {
        {"btn_1", 0},
        {"btn_2", 1},
        {"btn_3", 2},
        {"btn_4", 3},
        {"btn_5", 4},
        {"btn_6", 5},
    };
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// The clicked object's name must be exactly "btn_1" through "btn_6", and any other name does
    /// nothing. Button n uses lstButton[n-1], so the array needs at least six entries. For example,
    /// "btn_4" moves the highlight to lstButton[3] and sends type 4.
    /// </summary>
    public void OnClick_Change(GameObject _obClick) {
        switch (_obClick.name) {
            case "btn_1":
                img_active.transform.parent = lstButton[0].transform;
                // Setting the parent keeps the world position, so the local position is reset to
                // put the highlight at the new button's origin.
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(1);
                break;
            case "btn_2":
                img_active.transform.parent = lstButton[1].transform;
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(2);
                break;
            case "btn_3":
                img_active.transform.parent = lstButton[2].transform;
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(3);
                break;
            case "btn_4":
                img_active.transform.parent = lstButton[3].transform;
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(4);
                break;
            case "btn_5":
                img_active.transform.parent = lstButton[4].transform;
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(5);
                break;
            case "btn_6":
                img_active.transform.parent = lstButton[5].transform;
                img_active.transform.localPosition = new Vector3(0, 0);
                ControlsNapTheCao.It.changeType(6);
                break;
        }

    }
}
