/*
 * GPx holds nine string settings, each in its own KBT, plus an integer auth mechanism. It exposes
 * one getter and one setter method per setting, and each passes straight through to the matching
 * KBT. The auth mechanism setter accepts only 0 to 5 and throws Krx code 202 for anything else. J
 * calls a() on all nine holders and sets the mechanism back to 0. Clone returns a copy whose
 * holders are new KBT objects, filled by reading each source value and writing it in.
 */
namespace djo250e {
    using System;

    sealed class GPx : ICloneable {
        /// <summary>
        /// Zero is inside the range that d accepts, so after J, e returns 0.
        /// </summary>
        public void J() {
            firstSetting.a();
            secondSetting.a();
            thirdSetting.a();
            fourthSetting.a();
            authMechanism = 0;
            fifthSetting.a();
            sixthSetting.a();
            seventhSetting.a();
            eighthSetting.a();
            ninthSetting.a();
        }
        
        public string O() {
            string result=firstSetting.M(); return result;
        }
        
        public void v(string value) {
            firstSetting.RR(value);
        }
        
        public string w() {
            string result=secondSetting.M(); return result;
        }
        
        public void M(string value) {
            secondSetting.RR(value);
        }
        
        public string B() {
            string result=thirdSetting.M(); return result;
        }
        
        public void F(string value) {
            thirdSetting.RR(value);
        }
        
        public string u() {
            string result=fourthSetting.M(); return result;
        }
        
        public void N(string value) {
            fourthSetting.RR(value);
        }
        
        public int e() {
            int result=authMechanism; return result;
        }
        
        public void d(int value) {
            // Both bounds are inclusive. For example, 5 is stored, while -1 or 6 throws before the
            // field is written, so the old value stays.
            bool isValid=value>=0 && value<=5; if (!isValid) {
                throw new Krx(202, "Invalid AuthMechanism, must be 0, 1, 2, 3, 4, or 5.");
            }
            
            authMechanism=value;
        }
        
        public string R() {
            string result=fifthSetting.M(); return result;
        }
        
        /// <summary>
        /// The i and k names do not pair up as they seem to. i(string) writes the fifth setting,
        /// but i() reads the seventh. k(string) and k() both work on the sixth setting.
        /// </summary>
        public void i(string value) {
            fifthSetting.RR(value);
        }
        
        public string k() {
            string result=sixthSetting.M(); return result;
        }
        
        public void k(string value) {
            sixthSetting.RR(value);
        }
        
        public string i() {
            string result=seventhSetting.M(); return result;
        }
        
        public void y(string value) {
            seventhSetting.RR(value);
        }
        
        public string x() {
            string result=eighthSetting.M(); return result;
        }
        
        public void c(string value) {
            eighthSetting.RR(value);
        }
        
        public string z() {
            string result=ninthSetting.M(); return result;
        }
        
        public void a(string value) {
            ninthSetting.RR(value);
        }
        
        /// <summary>
        /// Each of the nine KBT instances is copied into a new holder, so the copy does not share
        /// them with the original. The int method is copied by value.
        /// </summary>
        public object Clone() {
            // MemberwiseClone copies authMechanism and the nine KBT references. The next lines
            // replace every reference, so the copy and the original share no holders.
            GPx copy=(GPx)MemberwiseClone();
            copy.firstSetting=CopySetting(firstSetting); copy.secondSetting=CopySetting(secondSetting); copy.thirdSetting=CopySetting(thirdSetting);
            copy.fourthSetting=CopySetting(fourthSetting); copy.fifthSetting=CopySetting(fifthSetting); copy.sixthSetting=CopySetting(sixthSetting);
            copy.seventhSetting=CopySetting(seventhSetting); copy.eighthSetting=CopySetting(eighthSetting); copy.ninthSetting=CopySetting(ninthSetting);
            object result=copy; return result;
        }
        
        private static KBT CopySetting(KBT source) {
            // Only the value read through M and written through RR reaches the copy.
            KBT copy=new KBT(); copy.RR(source.M()); return copy;
        }
        
        /// <summary>
        /// Each field gets its own KBT at construction, so every getter and setter can run on a new
        /// GPx.
        /// </summary>
        private KBT firstSetting=new KBT(), secondSetting=new KBT(), thirdSetting=new KBT(), fourthSetting=new KBT(), fifthSetting=new KBT(), sixthSetting=new KBT(), seventhSetting=new KBT(), eighthSetting=new KBT(), ninthSetting=new KBT();
        /// <summary>
        /// This starts at 0, the same value J sets.
        /// </summary>
        private int authMechanism;
    }
}
