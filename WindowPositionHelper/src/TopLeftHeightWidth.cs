/*
 * Clamps a window's top and left coordinates so the window stays inside the virtual screen, and
 * caps its height and width at the screen's size; every method is a pure function over doubles.
 */
namespace WindowPositionHelper
{
    public static class TopLeftHeightWidth
    {
        public static double SnapMainWindowTopValueInsideWindow(double desiredTop, double windowHeight, double virtualScreenHeight)
        {
            if (desiredTop < 0)
            {
                return 0;
            }

            // Example: desiredTop 900 with windowHeight 300 on a 1080 screen overflows, so the
            // result is 780; a window taller than the screen gets 0 instead.
            if (desiredTop + windowHeight <= virtualScreenHeight)
            {
                return desiredTop;
            }

            if (virtualScreenHeight - windowHeight < 0)
            {
                return 0;
            }

            return virtualScreenHeight - windowHeight;
        }

        /// <summary>
        /// Unlike the top variant, this takes the screen width before the window width.
        /// </summary>
        public static double SnapMainWindowLeftValueInsideWindow(double desiredLeft, double virtualScreenWidth, double windowWidth)
        {
            if (desiredLeft < 0)
            {
                return 0;
            }

            if (desiredLeft + windowWidth <= virtualScreenWidth)
            {
                return desiredLeft;
            }

            if (virtualScreenWidth - windowWidth < 0)
            {
                return 0;
            }

            return virtualScreenWidth - windowWidth;
        }

        public static double GetMainWindowHeightValue(double mainWindowSizeHeight, double virtualScreenHeight)
        {
            // A size larger than the screen shrinks to the screen size; smaller sizes pass through
            // unchanged.
            return mainWindowSizeHeight > virtualScreenHeight ? virtualScreenHeight : mainWindowSizeHeight;
        }

        public static double GetMainWindowWidthValue(double mainWindowSizeWidth, double virtualScreenWidth)
        {
            return mainWindowSizeWidth > virtualScreenWidth ? virtualScreenWidth : mainWindowSizeWidth;
        }
    }
}
