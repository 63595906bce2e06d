/*
 * Holds the stake total and the coin balance, and Awake publishes the instance. Clearing bets
 * returns the whole stake: 50 staked on 200 coins leaves 250 coins and 0 staked.
 */
using UnityEngine;

namespace GreenFunTimer
{
    public class BetManager : MonoBehaviour
    {
        public int m_TotalBetAmount;
        public int m_CoinBalance;

        public static BetManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public int GetTotalBetAmount()
        {
            return m_TotalBetAmount;
        }

        public void ClearAllBetAndReturnCoins()
        {
            m_CoinBalance += m_TotalBetAmount;
            m_TotalBetAmount = 0;
        }
    }
}
