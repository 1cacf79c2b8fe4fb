// STAND-IN: the instrument's board (status LED, beeper, registry store), which only the
// instrument has. The LED keeps its state; the other calls print one line each.
using System;

namespace COMLIB.HURON_LOW_LEVEL
{
    public class HuronLowLevel
    {
        public static class DJHuron
        {
            public static HuronLowLevel Huron = new HuronLowLevel();
        }

        private bool LedOn;

        public void LED(bool On)
        {
            LedOn = On;
        }

        public void BeepShort()
        {
            Console.WriteLine("HuronLowLevel: short beep");
        }

        public void Close()
        {
            Console.WriteLine("HuronLowLevel: closed");
        }

        public void SaveRegistry()
        {
            Console.WriteLine("HuronLowLevel: registry saved");
        }
    }
}
