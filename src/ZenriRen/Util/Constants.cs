using System;

namespace ZenriRen.Util
{
    /// <summary>
    /// Values shared by the screens and the push receiver for the life of the process.
    /// </summary>
    public class Constants
    {
        /// <summary>The row of the side menu that is selected; 0 is the horoscope section.</summary>
        public static int MENUSELECTEDINDEX = 0;

        /// <summary>Id, request code and badge number of the next notification; opening one resets it to 1.</summary>
        public static int NOTIFICATION_COUNTER = 1;
    }
}
