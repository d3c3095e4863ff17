// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: a count-down clock. 005 builds it and listens to it but never starts it, so only the
// members it uses stand here.
using System;

namespace CommLibrary
{
    public class ReverClock
    {
        public delegate void clockCountDown(int secondsLeft, EventArgs e);
        public delegate void clockOver(EventArgs e);

        public event clockCountDown countDownEvent;
        public event clockOver clockOverEvent;

        private readonly int seconds;

        public ReverClock(int seconds)
        {
            this.seconds = seconds;
        }
    }
}
