/*
 * Spins a wheel whose object carries a 2D rigidbody, using a physics impulse for a fixed time,
 * then eases it onto the angle mapped to a preset stop key and runs the end-of-round routine.
 * Start caches the rigidbody, fills the key-to-angle table and hooks the spin button to Rotate.
 * Rotate needs InnerStop to have been set by other code and no spin in progress. After StopTime
 * seconds a coroutine turns physics off and SmoothRotate eases the wheel for one second. Win then
 * plays result sounds, clears InnerStop and isSpinning, and asks the ApiHandler, BetManager and
 * UIManager singletons to start the next round.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Rendering;

namespace GreenFunTimer
{
    public class Roulette : MonoBehaviour
    {
        [Header("Wheel Components")]
        public GameObject In;
        public Sprite[] m_BossterSprites;
        public TextMeshProUGUI m_WinNumberPreview;

        [Header("Wheel Settings")]
        public float RotatePower = 600f; // Speed of rotation impulse
        public float StopTime = 2f;    // Time before force stops
        /// <summary>
        /// Keys are the strings "0" to "9"; a key missing from the table leaves the wheel where it
        /// is, both in SetWheelAngle and in CalculateTargetAngles.
        /// </summary>
        private Dictionary<string, float> innerRewards = new Dictionary<string, float>(); // Map rewards to angles for inner wheel

        [Header("Stopping Points")]
        public string InnerStop;
        /// <summary>
        /// Parsed as an integer by HandleBoosterDisplay, which logs only for values above 1.
        /// </summary>
        public string m_BoosterValue;

        [Header("UI Controls")]
        public Button SpinBtton;

        private Rigidbody2D innerWheelBody;
        /// <summary>
        /// Set by StartWheelRotation and cleared in CleanupAfterWin; CanRotate refuses while it is
        /// true.
        /// </summary>
        private bool isSpinning = false;
        private bool isWheelAngleSet = false;
        private bool innerWheelStopped = false;

        void Start()
        {
            InitializeWheelComponents();
            SetupRewardPositions();
            SetupButtonListeners();
            m_WinNumberPreview.text = ""; // Clear the win number preview at startup
        }

        private void InitializeWheelComponents()
        {
            innerWheelBody = In.GetComponent<Rigidbody2D>();
        }

        private void SetupRewardPositions()
        {
            // Map rewards to specific angles for inner wheel
            innerRewards["0"] = -144;
            innerRewards["1"] = -250;
            innerRewards["2"] = -180;
            innerRewards["3"] = -108;
            innerRewards["4"] = -34;
            innerRewards["5"] = -287;
            innerRewards["6"] = -216;
            innerRewards["7"] = -324;
            innerRewards["8"] = -72;
            innerRewards["9"] = 0;
        }

        private void SetupButtonListeners()
        {
            SpinBtton.onClick.AddListener(Rotate);
        }

        public void SetWheelAngle(string firstResultNumber)
        {
            // This class never resets isWheelAngleSet, so only the first call can move the wheel.
            // An unknown key still marks the angle as set.
            if (isWheelAngleSet) return;

            if (innerRewards.ContainsKey(firstResultNumber))
            {
                float innerAngle = innerRewards[firstResultNumber];
                In.transform.eulerAngles = new Vector3(0, 0, innerAngle);
            }

            isWheelAngleSet = true; // Mark the wheel angle as set
            Debug.Log($"Wheel angle set to: {firstResultNumber}");
        }

        public void Rotate()
        {
            m_WinNumberPreview.text = ""; // Clear the win number preview
            // The preview is cleared before the check, so it is emptied even when the spin is
            // refused.
            if (!CanRotate()) return;

            PrepareForSpin();
            StartWheelRotation();
        }

        private bool CanRotate()
        {
            if (string.IsNullOrEmpty(InnerStop))
            {
                Debug.LogError("Stopping point not set. Cannot rotate the wheel.");
                return false;
            }

            return !isSpinning;
        }

        private void PrepareForSpin()
        {
            innerWheelStopped = false;
            SoundManager.Instance.PlayWheelRotateSound();
        }

        private void StartWheelRotation()
        {
            innerWheelBody.simulated = true;
            // The negative velocity turns the wheel clockwise, so its z angle keeps decreasing.
            innerWheelBody.angularVelocity = -RotatePower;
            isSpinning = true;

            StartCoroutine(StopAtTarget());
        }

        private IEnumerator StopAtTarget()
        {
            yield return new WaitForSeconds(StopTime);
            StopWheelPhysics();
            CalculateTargetAngles();
        }

        private void StopWheelPhysics()
        {
            // Physics is switched off so that it no longer moves the transform while SmoothRotate
            // writes eulerAngles directly.
            innerWheelBody.simulated = false;
            innerWheelBody.angularVelocity = 0f;
        }

        private void CalculateTargetAngles()
        {
            // eulerAngles reports z in the range 0 to 360.
            float currentAngle = In.transform.eulerAngles.z;
            float targetAngle = innerRewards.ContainsKey(InnerStop) ? innerRewards[InnerStop] : currentAngle;

            // Keeps the eased motion decreasing, the same way the spin ran. Example: current 100
            // and key "0" gives target -144, which is not greater, so the lerp sweeps 244 degrees
            // downward.
            if (targetAngle > currentAngle)
            {
                targetAngle -= 360;
            }
            StartCoroutine(SmoothRotate(In, currentAngle, targetAngle, 1f));
        }

        private IEnumerator SmoothRotate(GameObject wheel, float startAngle, float targetAngle, float duration)
        {
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                float t = elapsedTime / duration;
                // Cubic ease-out: at t = 0.5 this gives 1 - 0.125 = 0.875, so most of the turn
                // happens early.
                t = 1f - Mathf.Pow(1f - t, 3f); // Ease-out interpolation

                float smoothAngle = Mathf.Lerp(startAngle, targetAngle, t);
                wheel.transform.eulerAngles = new Vector3(0, 0, smoothAngle);

                elapsedTime += Time.deltaTime;
                yield return null;
            }

            // The loop can end with t below 1, so the exact angle is set here. C# % keeps the
            // sign, so -144 stays -144, which Unity reports back as 216.
            wheel.transform.eulerAngles = new Vector3(0, 0, targetAngle % 360);
            // Check if the GameObject being rotated is the inner wheel
            if (wheel == In)
            {
                innerWheelStopped = true;
                Debug.Log("Wheel stopped at number: " + InnerStop);
            }

            if (innerWheelStopped)
            {
                // Win therefore runs only after the wheel held in In has finished easing.
                Win();
            }
        }

        public void Win()
        {
            HandleWinSounds();
            HandleBoosterDisplay();
            CleanupAfterWin();
            UpdateGameState();
        }

        private void HandleWinSounds()
        {
            SoundManager.Instance.StopWheelRotateSound();

            // A positive win amount plays the win sound. The lose sound plays only when nothing
            // was won and a bet exists. With neither, no result sound plays.
            if (ApiHandler.Instance.GetWinAmountValue() > 0)
            {
                SoundManager.Instance.PlayWinSound();
            }
            else if (BetManager.Instance.GetTotalBetAmount() > 0)
            {
                SoundManager.Instance.PlayLooseSound();
            }
        }

        private void HandleBoosterDisplay()
        {
            if (int.TryParse(m_BoosterValue, out int boosterValue) && boosterValue > 1)
            {
                Debug.Log($"Booster activated: {boosterValue}x");
            }
        }

        private void CleanupAfterWin()
        {
            // Runs before UpdateGameState, so the wheel already accepts a new Rotate call once the
            // next InnerStop is supplied.
            InnerStop = "";
            isSpinning = false;
        }

        private void UpdateGameState()
        {
            // Bets are cleared and buttons re-enabled only on this branch. The other calls run on
            // every round.
            if (ApiHandler.Instance.isPrinterEnabled)
            {
                BetManager.Instance.ClearAllBetAndReturnCoins();
                UIManager.Instance.SetButtonInteractable(true);
            }

            UIManager.Instance.infoPanel.CancelTicketButton.interactable = true;
            ApiHandler.Instance.GetTimer();
            ApiHandler.Instance.FetchNextDrawTime();
            ApiHandler.Instance.FetchLastDrawResults();
            UIManager.Instance.SetTotalWinAmountValue();
        }
    }
}
