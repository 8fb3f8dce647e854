using System;

namespace rxo240o
{
    internal sealed class BufferSet : ICloneable
    {
        public void Reset()
        {
            _part1.G();
            _part2.G();
            _part3.G();
            _part4.G();
            _count = 0;

            _part5.G();
            _part6.G();
            _part7.G();
            _part8.G();
            _part9.G();
        }

        public string GetPart1() => _part1.m();
        public string GetPart2() => _part2.m();
        public string GetPart3() => _part3.m();
        public string GetPart4() => _part4.m();

        public int GetCount() => _count;

        public string GetPart5() => _part5.m();
        public string GetPart6() => _part6.m();
        public string GetPart7() => _part7.m();
        public string GetPart8() => _part8.m();
        public string GetPart9() => _part9.m();

        /// <summary>
        /// MemberwiseClone copies _count by value but shares the nine TextBuffer references, so Reset on
        /// either copy acts on the same nine objects while zeroing only its own count.
        /// </summary>
        public object Clone() => MemberwiseClone();

        private int _count;
        /// <summary>
        /// These references are never reassigned after construction, so a clone and its source keep
        /// sharing the same buffers for their whole lifetime.
        /// </summary>
        private readonly TextBuffer _part1 = new TextBuffer();
        private readonly TextBuffer _part2 = new TextBuffer();
        private readonly TextBuffer _part3 = new TextBuffer();
        private readonly TextBuffer _part4 = new TextBuffer();
        private readonly TextBuffer _part5 = new TextBuffer();
        private readonly TextBuffer _part6 = new TextBuffer();
        private readonly TextBuffer _part7 = new TextBuffer();
        private readonly TextBuffer _part8 = new TextBuffer();
        private readonly TextBuffer _part9 = new TextBuffer();
    }
}
