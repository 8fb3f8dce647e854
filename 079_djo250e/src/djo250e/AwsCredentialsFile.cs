using EvdeFen.Sql;

namespace djo250e {
    internal class AwsCredentialsFile {
        private static QxM<string, string> PropertyNameMap = new QxM<string, string>();
        private readonly QxM<string, AwsCredentialsFile.Profile> profiles = new QxM<string, AwsCredentialsFile.Profile>();
        private readonly string filePath;
        private long lastModified;

        public AwsCredentialsFile(string path) {
            this.filePath = path;
            this.Load();
        }

        private void Load() {
            if (!TextUtil.q(this.filePath)) {
                throw yw.N(new ErrorRecord.Builder().WithMessage("Can't find configuration file in " + this.filePath).BuildDefaults());
            }
            wF file = wF.u(this.filePath);

            try {
                lastModified = TextUtil.S(this.filePath);
            } catch (System.IO.IOException) { }

            foreach (string section in file.P()) {
                if (TextUtil.jY(section)) {
                    continue;
                }
                Profile profile = new Profile();

                foreach (string key in file.w(section)) {
                    if (PropertyNameMap.ContainsKey(key)) {
                        profile.c(PropertyNameMap.N(key), file.u(section, key));
                    } else if ("credential_source".Equals(key) && TextUtil.au("Ec2InstanceMetadata", file.u(section, key))) {
                        profile.c("UseEC2Roles", "true");
                    }
                }
                this.profiles.w(section, profile);
            }
        }

        public QxM<string, AwsCredentialsFile.Profile> k() {
            return this.profiles;
        }

        public sealed class Profile {
            private readonly QxM<string, string> values = new QxM<string, string>();

            public void c(string name, string value) {
                values.w(name, value);
            }

            public string O(string name) {
                return values.N(name);
            }
        }

        static AwsCredentialsFile() {
            PropertyNameMap.w("aws_access_key_id", "AccessKey");
            PropertyNameMap.w("aws_secret_access_key", "SecretKey");
            PropertyNameMap.w("aws_session_token", "SecurityToken");
            PropertyNameMap.w("role_arn", "RoleARN");
            PropertyNameMap.w("mfa_serial", "MfaSerialNumber");
        }
    }
}
