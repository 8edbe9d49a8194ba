/*
 * Shows a message by activating its own object and setting the label, and hides it by deactivating
 * the object.
 */
using UnityEngine;

public class MessageControls : MonoBehaviour {
    public UILabel lblMessage;

    // Use this for initialization
    void Start() {

    }

    public void Init(string message) {
        gameObject.SetActive(true);
        lblMessage.text = message;
    }

    public void close() {
        gameObject.SetActive(false);
    }
}
