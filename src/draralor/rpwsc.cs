/*
 * Holds up to six optional values: an ileho at position 0, knpuq flags at positions 1, 2, 4 and 5,
 * and an lumge at position 3. rxaer creates each value and wraps it in a yidjr together with its
 * position. tofpd writes back only the values that were set, in position order. bzrvn performs no
 * checks.
 */
namespace draralor
{
    internal class rpwsc : yxqtu
    {
        private ileho itemZero;
        private knpuq flagOne;
        private knpuq flagTwo;
        private lumge algorithmValue;
        private knpuq flagFour;
        private knpuq flagFive;

        public ileho zrisn { get { return this.itemZero; } }
        /// <summary>
        /// A flag reads false both when it was never set and when qjnnp returns false.
        /// </summary>
        public bool fsxyh { get { return null != this.flagOne && this.flagOne.qjnnp(); } }
        public bool hedzu { get { return null != this.flagTwo && this.flagTwo.qjnnp(); } }
        public bool ettaf { get { return null != this.flagFour && this.flagFour.qjnnp(); } }
        public bool urvst { get { return null != this.flagFive && this.flagFive.qjnnp(); } }
        /// <summary>
        /// A missing algorithm value gives (okkip)0; otherwise the result of uabkp is cast without
        /// a range check.
        /// </summary>
        public okkip egthn { get { return null == this.algorithmValue ? (okkip)0 : (okkip)this.algorithmValue.uabkp(); } }

        void yxqtu.qprjn(qliey p0, bool p1, int p2)
        {
            mmqvf.sbzcg(qliey.xhsvy, p0, p1);
        }

        yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
        {
            // Request 65536 + n creates the value for position n; for example, 65539 fills
            // algorithmValue and wraps it with position 3. Any other value returns null.
            switch (p2)
            {
                case 65536:
                    return new yidjr(this.itemZero = new ileho(), 0);
                case 65537:
                    return new yidjr(this.flagOne = new knpuq(), 1);
                case 65538:
                    return new yidjr(this.flagTwo = new knpuq(), 2);
                case 65539:
                    return new yidjr(this.algorithmValue = new lumge(), 3);
                case 65540:
                    return new yidjr(this.flagFour = new knpuq(), 4);
                case 65541:
                    return new yidjr(this.flagFive = new knpuq(), 5);
            }

            return null;
        }

        void yxqtu.bzrvn()
        {
        }

        void yxqtu.dgiwg(byte[] p0, int p1, int p2)
        {
        }

        void yxqtu.tofpd(gxcsx p0)
        {
            // Absent values are skipped, so an instance holding only flagTwo writes just position
            // 2.
            if (null != this.itemZero)
                p0.xywui(0, this.itemZero);
            if (null != this.flagOne)
                p0.xywui(1, this.flagOne);
            if (null != this.flagTwo)
                p0.xywui(2, this.flagTwo);
            if (null != this.algorithmValue)
                p0.xywui(3, this.algorithmValue);
            if (null != this.flagFour)
                p0.xywui(4, this.flagFour);
            if (null != this.flagFive)
                p0.xywui(5, this.flagFive);
        }
    }
}
