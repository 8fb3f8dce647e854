/*
 * Holds the settings for one parameter: a name, data and target types, a flag, and two cultures
 * whose fallbacks are applied when read. It also holds a RealDB build switch that is read lazily.
 */
using System;
using System.Globalization;

namespace ActiveDirectoryProvider.Settings
{
    internal class ParameterConfig {
        private String name;
        private Type dataType;
        private Type targetType;
        private Nullable<bool> realDb;
        private bool flag;
        private CultureInfo culture;
        private CultureInfo dataCulture;

        public String GetName() {
            return this.name;
        }

        public void SetName(String name) {
            this.name = name;
        }

        public Type GetDataType() {
            return this.dataType;
        }

        public Type GetTargetType() {
            return this.targetType;
        }

        public CultureInfo GetCulture() { 
            // An unset culture falls back to the current thread culture on each call, so the
            // result follows later changes to that culture; an unset data culture likewise falls
            // back to the invariant culture.
            if (this.culture == null) {
                return CultureInfo.CurrentCulture;
            }
            return this.culture;
        }

        public void SetCulture(CultureInfo value) {
            this.culture = value;
        }

        public CultureInfo GetDataCulture() {
            if (this.dataCulture == null) {
                return CultureInfo.InvariantCulture;
            }
            return this.dataCulture;
        }

        public void SetDataCulture(CultureInfo value) {
            this.dataCulture = value;
        }

        public bool IsRealDb() {
            if (!this.realDb.HasValue) {
                // The switch is read from build info once and cached. Only the value "TRUE", in
                // any casing, gives true.
                this.realDb = new Nullable<bool>(StringUtilities.EqualsIgnoreCase((String)ProviderInfo.GetBuildInfo("RealDB"), "TRUE"));
            }
            return this.realDb.Value;
        }

        public void SetFlag(bool value) {
            this.flag = value;
        }

        public bool GetFlag() { 
            return this.flag;
        }
    }
}
