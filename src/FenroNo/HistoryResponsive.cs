using UnityEngine;
using UnityEngine.UI;

namespace FenroNo
{
    public class HistoryResponsive : MonoBehaviour
    {
        [Header("Grid Layout Component")]
        public GridLayoutGroup gridLayout;

        // Values for exe
        private readonly float exeSpacingX = 25f;
        private readonly Vector2 exeCellSize = new Vector2(80f, 80f);

        // Values for phone
        private readonly float phoneSpacingX = 11f;
        private readonly Vector2 phoneCellSize = new Vector2(75f, 75f);

        /// <summary>
        /// This runs once, so later resizing or rotation keeps the first layout.
        /// </summary>
        void Start()
        {
            // Set the layout based on initial screen size
            SetLayoutBasedOnDevice();
        }

        void Update()
        {
        }

        // Function to adjust layout based on device type
        private void SetLayoutBasedOnDevice()
        {
            float aspectRatio = (float)Screen.width / Screen.height;
            bool isMobile = IsMobile(aspectRatio);

            // Adjust GridLayoutGroup properties based on device type
            Vector2 spacing = gridLayout.spacing;
            // Only the horizontal gap changes; the vertical spacing keeps whatever the grid
            // already had.
            spacing.x = isMobile ? phoneSpacingX : exeSpacingX;
            gridLayout.spacing = spacing;

            gridLayout.cellSize = isMobile ? phoneCellSize : exeCellSize;
        }

        // Function to check if the device is mobile based on aspect ratio
        private bool IsMobile(float aspectRatio)
        {
            // Both bounds are inclusive, so a 16:9 screen such as 1920x1080 (about 1.778) counts
            // as phone, while 16:10 (1.6) and any portrait screen (below 1) fall to the desktop
            // values.
            return aspectRatio >= 1.7f && aspectRatio <= 1.8f;
        }
    }
}
