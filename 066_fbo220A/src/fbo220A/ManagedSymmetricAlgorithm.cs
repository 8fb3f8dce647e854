/*
 * Base for managed ciphers. It adds two mode constants beyond the standard CipherMode members,
 * wrapper get and set methods over the inherited properties, and a Mode setter that lets those
 * extra modes through.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    #region pACK
    using System.Security.Cryptography;

    abstract internal class ManagedSymmetricAlgorithm: SymmetricAlgorithm {
        internal const CipherMode PcbcMode = (CipherMode)6;

        internal const CipherMode CbcCtsMode = (CipherMode)7;

        protected ManagedSymmetricAlgorithm() {
        }

        public virtual int GetKeySize() {
            return this.KeySize;
        }

        public virtual void SetKeySize(int value) {
            this.KeySize = value;
        }

        public virtual int GetBlockSize() {
            return this.BlockSize;
        }

        public virtual void SetBlockSize(int value) {
            this.BlockSize = value;
        }

        public virtual int GetFeedbackSize() {
            return this.FeedbackSize;
        }

        public virtual void SetFeedbackSize(int value) {
            this.FeedbackSize = value;
        }

        public virtual byte[] GetIV() {
            return this.IV;
        }

        /// <summary>
        /// SetIV and SetKey store a clone of the argument, so the caller may reuse its array; a
        /// null argument throws when Clone is called.
        /// </summary>
        public virtual void SetIV(byte[] value) {
            this.IV = (byte[]) value.Clone();
        }

        public virtual byte[] GetKey() {
            return this.Key;
        }

        public virtual void SetKey(byte[] value) {
            this.Key = (byte[]) value.Clone();
        }

        public override CipherMode Mode {
            get {
                return base.Mode;
            } set {
                // In enum order, CBC through CFB covers CBC, ECB, OFB and CFB. Those modes, CTS
                // and the two custom modes skip base.Mode and are written straight into ModeValue;
                // any other value goes through base.Mode first.
                if (!((value == CipherMode.CTS) || (value == PcbcMode) ||
                    ((value >= CipherMode.CBC) && (value <= CipherMode.CFB)) ||
                    (value == CbcCtsMode))) {
                    base.Mode = value;
                }

                ModeValue = value;
            }
        }

    }
    #endregion
}
