using UnityEngine;

/// <summary>
/// The game's main script: Main adds it to the Client_Main object and hands it the two server addresses.
/// </summary>
public class Client_Main : MonoBehaviour
{
    public string m_subResourceAdrees = string.Empty;
    public string m_serverAdrees = string.Empty;

    void SetSubResourceAdrees(string adrees)
    {
        m_subResourceAdrees = adrees;
    }

    void SetServerAdrees(string adrees)
    {
        m_serverAdrees = adrees;
    }
}
