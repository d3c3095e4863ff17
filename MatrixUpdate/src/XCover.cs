using System.Windows.Controls;
using System.Windows.Media;

namespace MatrixUpdate
{
    /// <summary>
    /// The round status LEDs: gray when idle, lime when connected.
    /// </summary>
    public class XCover
    {
        public enum LED_Status
        {
            led_default,
            led_green
        }

        public static void setLedStatus(LED_Status status, Border led)
        {
            led.Background = status == LED_Status.led_green ? Brushes.Lime : Brushes.Gray;
        }
    }
}
