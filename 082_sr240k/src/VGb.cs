/*
 * Holds nine ALA objects and an integer, exposes each object's H() result and the integer through
 * separate getters, and resets them all through i(); nothing in the class assigns the integer any
 * value other than zero.
 */
using System;
namespace sr240k
{
    internal sealed class VGb : ICloneable
    {
        private int number;

        /// <summary>
        /// Calls S() on all nine ALA fields and sets number to 0.
        /// </summary>
        public void i()
        {
            this.firstBuffer.S();
            this.secondBuffer.S();
            this.thirdBuffer.S();
            this.fourthBuffer.S();
            this.number = 0;
            this.fifthBuffer.S();
            this.sixthBuffer.S();
            this.seventhBuffer.S();
            this.eighthBuffer.S();
            this.ninthBuffer.S();
        }

        public string K()
        {
            return this.firstBuffer.H();
        }

        public string b()
        {
            return this.secondBuffer.H();
        }

        public string M()
        {
            return this.thirdBuffer.H();
        }

        public string Y()
        {
            return this.fourthBuffer.H();
        }

        /// <summary>
        /// Returns number, which is 0 after construction and after every call to i().
        /// </summary>
        public int J()
        {
            return this.number;
        }

        public string u()
        {
            return this.fifthBuffer.H();
        }

        public string Q()
        {
            return this.sixthBuffer.H();
        }

        public string Fi()
        {
            return this.seventhBuffer.H();
        }

        public string FK()
        {
            return this.eighthBuffer.H();
        }

        public string Fb()
        {
            return this.ninthBuffer.H();
        }

        public object Clone()
        {
            // MemberwiseClone copies field references, so the clone shares the same nine ALA
            // instances; i() on either object runs S() on those shared objects, while number is
            // copied by value and zeroed only on the object i() is called on.
            return base.MemberwiseClone();
        }

        /// <summary>
        /// Each field gets its own ALA at construction and is never reassigned, so the getters and
        /// i() never find a null field.
        /// </summary>
        private ALA firstBuffer = new ALA();

        private ALA secondBuffer = new ALA();

        private ALA thirdBuffer = new ALA();

        private ALA fourthBuffer = new ALA();

        private ALA fifthBuffer = new ALA();

        private ALA sixthBuffer = new ALA();

        private ALA seventhBuffer = new ALA();

        private ALA eighthBuffer = new ALA();

        private ALA ninthBuffer = new ALA();
    }
}
