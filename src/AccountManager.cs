/*
 * Keeps the player's coins on a scene component that Instance finds on first use, and finds again
 * once the kept one is destroyed.
 */
using UnityEngine;

public class AccountManager : MonoBehaviour
{
    public int coins;

    static AccountManager m_instance;
    public static AccountManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<AccountManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Adds the given amount to the coins.
    /// </summary>
    public void SetCoins(int amount)
    {
        // Adds rather than sets, so a negative amount takes coins away.
        coins += amount;
    }
}
