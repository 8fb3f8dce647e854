#region Using directives

using System;
using System.Security;
using System.Windows.Forms;
using System.Security.Cryptography;

using ClassType = rxo240o.hDB;

#endregion 


namespace rxo240o
{
	internal sealed class hDB: NxT
	{
		/// <summary>
		/// Null when the loader met a type-2 packet before any key packet; such an object holds
		/// only key signatures, and w() reports it.
		/// </summary>
		private PgpPublicKeyPacket primaryKey;
		/// <summary>
		/// Set only by L(source, password, directory); when true, d() skips re-binding signatures,
		/// user ids and subkeys to primaryKey.
		/// </summary>
		private bool converted = false;
		private SfU subkeys = new SfU();
		private SfU userIds = new SfU();
		private SfU keySignatures = new SfU();
		private SfU userAttributes = new SfU();
		/// <summary>
		/// Cached texts built by UpdateUserIds; an empty primaryUserId means the cache has not been
		/// filled yet.
		/// </summary>
		private TextBuffer primaryUserId = new TextBuffer();
		private TextBuffer otherUserIds = new TextBuffer();

		// Constructors
		public
		hDB()
		{
			primaryKey = null;
			converted = false;
		}

		// Methods

		/// <summary>
		/// Is secret key.
		/// </summary>
		public bool F()
		{
			// The loader creates a PgpSecretKeyPacket only for packets whose I() is 5, so this
			// matches keys loaded from such packets.
			bool rTemp = primaryKey != null && primaryKey.I() == 5;
			return rTemp;
		}

		public bool L()
		{
			bool rTemp = primaryKey == null;
			return rTemp;
		}

		/// <summary>
		/// Primary key is expired
		/// </summary>
		public bool a()
		{
			// The expiry is a duration that is scaled by 1000 to the unit of the creation time and
			// hvx.V(). For example, creation 1000000 and duration 3600 give an expiry point of
			// 4600000.
			long creationTime = primaryKey.s();
			long expirationTime = 0L;
			// For m() == 4 the duration comes from the first user id, so at least one user id must
			// exist. For m() == 3 it is derived from primaryKey.y(). Any other value leaves it 0,
			// which means the key never expires.
			if (primaryKey.m() == 4)
			{
				hDA userId = (hDA)userIds[0];
				expirationTime = userId.o();
			}
			else if (primaryKey.m() == 3)
			{
				expirationTime = hvx.G(primaryKey.y());
			}

			bool rTemp = expirationTime == 0L ? false : hvx.V() > creationTime + expirationTime * 1000L;
			return rTemp;
		}

		/// <summary>
		/// Is subkey expired
		/// </summary>
		public bool F(string keyId)
		{
			int index = FindKeyIndex(keyId);
			// FindKeyIndex returns 0 for the primary key and n+1 for subkeys[n]. An unknown id
			// (-1) counts as not expired.
			bool rTemp = index == 0 ? a() : index > 0 ? ((hDx)subkeys[index - 1]).d() : false;
			return rTemp;
		}

		public bool w()
		{
			// True only for a signatures-only object that carries a signature whose MNU() holds.
			bool rTemp = primaryKey == null && GetRevocationIndex() >= 0;
			return rTemp;
		}

		public void L(TextBuffer output)
		{
			y(output, true);
		}

		public void y(TextBuffer output, bool hex)
		{
			TextBuffer fingerprint = new TextBuffer();
			// A signatures-only object has no fingerprint, so its key id is written instead.
			if (w())
			{
				E(output, hex);
				return;
			}

			if (hex)
			{
				// The raw bytes go into a scratch buffer first, and hvx.o then writes them to
				// output as text from u() and d().
				primaryKey.V(fingerprint);
				hvx.o(fingerprint.u(), fingerprint.d(), output);
				return;
			}

			primaryKey.V(output);
		}

		public void E(TextBuffer output, bool hex)
		{
			TextBuffer keyId = new TextBuffer();
			if (w())
			{
				// For a signatures-only object the key id comes from the first signature with
				// MNU(). MNx() already supplies the hex form.
				hDT revocation = (hDT)keySignatures[GetRevocationIndex()];
				if (hex)
				{
					output.y(revocation.MNx());
					return;
				}

				revocation.F(output);
				return;
			}

			if (hex)
			{
				primaryKey.a(keyId);
				hvx.o(keyId.u(), keyId.d(), output);
				return;
			}

			primaryKey.a(output);
		}

		public string V()
		{
			// Keys with m() of 3 or less always use the name for 255, whatever their w() value.
			string rTemp = primaryKey.m() > 3 ? hvx.jA(primaryKey.w()) : hvx.jA(255);
			return rTemp;
		}

		public int b()
		{
			// Algorithms 19 and 22 take their size from hvx.jO(Ct()). Every other algorithm
			// multiplies Cs() by 8, so 256 gives 2048.
			int rTemp = primaryKey.w() == 19 || primaryKey.w() == 22 ? hvx.jO(primaryKey.Ct()) : primaryKey.Cs() * 8;
			return rTemp;
		}

		public int a(bool withSubkeys)
		{
			// Starts from the first user id's n() flags and, if asked, ORs in each subkey's a()
			// flags. For example, 0x03 and a subkey's 0x0C give 0x0F.
			hDA userId = (hDA)userIds[0];
			int flags = userId.n();
			int index = 0;
			if (withSubkeys)
			{
				while (index < subkeys.Count)
				{
					hDx subkey = (hDx)subkeys[index];
					flags |= subkey.a();
					++index;
				}
			}

			int rTemp = flags;
			return rTemp;
		}

		public int t()
		{
			hDA userId = (hDA)userIds[0];
			int rTemp = userId.E();
			return rTemp;
		}

		public void w(TextBuffer output)
		{
			// Fills the cache only when it is empty, so later user id changes are not reflected
			// unless UpdateUserIds(true) runs.
			UpdateUserIds(false);
			output.y(primaryUserId.m(), primaryUserId.d());
		}

		public void V(TextBuffer output)
		{
			hDA userId = (hDA)userIds[0];
			userId.F(output);
		}

		public void b(TextBuffer output)
		{
			hDA userId = (hDA)userIds[0];
			userId.s(output);
		}

		public void t(TextBuffer output)
		{
			hDA userId = (hDA)userIds[0];
			userId.q(output);
		}

		public void s(TextBuffer output)
		{
			TextBuffer text = new TextBuffer();
			int index = 0;
			while (index < keySignatures.Count)
			{
				hDT signature = (hDT)keySignatures[index];
				// Signatures that count as revocations are left out of the list.
				if (signature.MNU())
				{
					++index;
					continue;
				}

				// A separator is added whenever output is non-empty, including text the caller put
				// there before.
				if (output.d() > 0)
				{
					output.y(", ");
				}

				text.p(signature.MNA());
				hvx.k(text);
				output.y(text.m());
				++index;
			}
		}

		public bool s()
		{
			bool rTemp = GetRevocationIndex() >= 0;
			return rTemp;
		}

		public int o()
		{
			int rTemp = 0;
			if (s())
			{
				hDT revocation = (hDT)keySignatures[GetRevocationIndex()];
				rTemp = revocation.MNO();
			}

			return rTemp;
		}

		public void o(TextBuffer output)
		{
			// The buffer is cleared first, so a key without revocation leaves output empty.
			output.G();
			if (!s())
			{
				return;
			}

			hDT revocation = (hDT)keySignatures[GetRevocationIndex()];
			revocation.n(output);
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		public void d(ClassType target)
		{
			// Copies the primary key packet outside the try, while failures in copying the
			// collections are wrapped in ComponentException. Items are appended, so target should
			// start empty.
			target.primaryKey = primaryKey.I() == 5 ? ((PgpPublicKeyPacket)new PgpSecretKeyPacket()) : ((PgpPublicKeyPacket)new PgpPublicKeyPacket());
			// Subkeys are copied through hDx.j, and the other entries through Clone().
			target.primaryKey.Uf(((hDv)primaryKey).y(), primaryKey.MNU());
			try
			{
				int index = 0;
				while (index < subkeys.Count)
				{
					hDx subkey = (hDx)subkeys[index];
					hDx copy = new hDx();
					subkey.j(copy, true);
					target.subkeys.Add(copy);
					++index;
				}

				index = 0;
				while (index < userIds.Count)
				{
					target.userIds.Add(((hDA)userIds[index]).Clone());
					++index;
				}

				index = 0;
				while (index < keySignatures.Count)
				{
					target.keySignatures.Add(((hDT)keySignatures[index]).Clone());
					++index;
				}

				index = 0;
				while (index < userAttributes.Count)
				{
					target.userAttributes.Add(((hDO)userAttributes[index]).Clone());
					++index;
				}

				return;
			}
			catch (System.Exception ex)
			{
				throw new ComponentException(ex);
			}
		}

		/// <summary>
		/// User id exists
		/// </summary>
		public bool X(string userId)
		{
			bool rTemp = FindUserIdIndex(userId) > -1;
			return rTemp;
		}

		/// <summary>
		/// Public key exists
		/// </summary>
		public bool E(string keyId)
		{
			bool rTemp = FindKeyIndex(keyId) > -1;
			return rTemp;
		}

		public void p(string value)
		{
			if (!F())
			{
				// Error code 508 is used by every operation that requires a secret primary key.
				throw new ComponentException(508, "No secret key.");
			}

			PgpSecretKeyPacket secretKey = (PgpSecretKeyPacket)primaryKey;
			secretKey.j(value);
		}

		public void y(byte type, hlN signature, string keyId, int usage)
		{
			if (!F())
			{
				throw new ComponentException(508, "No secret key.");
			}

			// A time of 0 makes any revocation fatal.
			this.CheckRevoked(0L);
			// Mode usage decides expiry handling in FindKey: 2 picks the newest key, 1 rejects
			// expired keys, and other values skip the expiry test.
			PgpSecretKeyPacket secretKey = (PgpSecretKeyPacket)FindKey(keyId, false, true, usage);
			if (secretKey == null)
			{
				throw new ComponentException(128, hvx.jS(128));
			}

			TextBuffer keyIdText = new TextBuffer();
			// The signature is stamped with its type, the selected key's algorithm and that key's
			// id, so the key used later must be the same one.
			signature.I((Int32)type);
			signature.t(secretKey.w());
			signature.n(0);
			secretKey.a(keyIdText);
			signature.UC(keyIdText.u(), keyIdText.d());
		}

		public void n(SQS data, byte type, string password, hlU signature, string keyId, int usage, bool flag)
		{
			if (!F())
			{
				throw new ComponentException(508, "No secret key.");
			}

			this.CheckRevoked(0L);
			PgpSecretKeyPacket secretKey = (PgpSecretKeyPacket)FindKey(keyId, false, true, usage);
			if (secretKey == null)
			{
				throw new ComponentException(128, hvx.jS(128));
			}

			signature.L(0);
			signature.V(0);
			signature.w((Int32)type);
			signature.a(secretKey.w());
			// Signing happens inside signature.F with the selected secret key, the password and
			// the data.
			signature.F(secretKey, password, flag, data);
		}

		public bool d(hlU signature, string keyId, SQS data)
		{
			// The signature's Jm() value is passed, so for revocation reasons 1 and 3 the
			// revocation's k() check decides whether verification may continue.
			this.CheckRevoked(signature.Jm());
			// Mode 99 skips the expiry test, so expired keys still verify.
			PgpPublicKeyPacket key = FindKey(keyId, false, true, 99);
			if (key == null)
			{
				throw new ComponentException(128, hvx.jS(128));
			}

			bool valid = signature.t(key, data);
			return valid;
		}

		public void p(PgpPublicKeyEncryptedSessionKeyPacket packet, string keyId, Int32 usage)
		{
			this.CheckRevoked(0L);
			PgpPublicKeyPacket publicKey = FindKey(keyId, true, false, usage);
			if (publicKey == null)
			{
				throw new ComponentException(128, hvx.jS(128));
			}

			TextBuffer keyIdText = new TextBuffer();
			publicKey.a(keyIdText);
			packet.F(keyIdText.u(), keyIdText.d());
			packet.d((Int32)publicKey.w());
			TextBuffer fingerprint = new TextBuffer();
			TextBuffer curveParameters = new TextBuffer();
			// Algorithm 18 also needs the curve parameters and the fingerprint. For other
			// algorithms both buffers stay empty.
			if (publicKey.w() == 18)
			{
				curveParameters.H(publicKey.CV(), publicKey.Pm());
				publicKey.V(fingerprint);
			}

			try
			{
				object encryptor = publicKey.Ps();
				packet.L(encryptor, fingerprint, curveParameters);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				throw new ComponentException(ex, 123, "Cannot encrypt secret key.");
			}
		}

		public void G(PgpPublicKeyEncryptedSessionKeyPacket packet, string password)
		{
			if (!F())
			{
				throw new ComponentException(508, "No secret key.");
			}

			TextBuffer keyIdText = new TextBuffer();
			// The first 8 bytes of packet.L() are turned into text so that FindKeyIndex can
			// compare them with the hex key ids.
			hvx.o(packet.L(), 8, keyIdText);
			this.CheckRevoked(0L);
			PgpSecretKeyPacket secretKey = (PgpSecretKeyPacket)FindKey(keyIdText.m(), true, false, 99);
			if (secretKey == null)
			{
				throw new ComponentException(128, hvx.jS(128));
			}

			TextBuffer fingerprint = new TextBuffer();
			TextBuffer curveParameters = new TextBuffer();
			if (((PgpPublicKeyPacket)secretKey).w() == 18)
			{
				curveParameters.H(secretKey.CV(), secretKey.Pm());
				secretKey.V(fingerprint);
			}

			try
			{
				// The password is used here to get the decryptor, so a wrong password surfaces
				// during this call.
				object decryptor = secretKey.t(password);
				packet.F(decryptor, fingerprint, curveParameters);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				throw new ComponentException(ex, 130, "Cannot decrypt secret key.");
			}
		}

		public void d()
		{
			if (converted)
			{
				return;
			}

			int index = 0;
			// Binds every stored signature, user id and subkey to the current primary key. It is
			// skipped for objects built by L(source, password, directory).
			while (index < keySignatures.Count)
			{
				hDT signature = (hDT)keySignatures[index];
				signature.q(primaryKey);
				++index;
			}

			index = 0;
			while (index < userIds.Count)
			{
				hDA userId = (hDA)userIds[index];
				userId.c(primaryKey);
				++index;
			}

			index = 0;
			while (index < subkeys.Count)
			{
				hDx subkey = (hDx)subkeys[index];
				subkey.G(primaryKey);
				++index;
			}
		}

		public void I(string name, TextBuffer value)
		{
			// Signatures-only objects route the name/value pair to their revocation signature.
			if (w())
			{
				hDT revocation = (hDT)keySignatures[GetRevocationIndex()];
				revocation.L(name, value);
				return;
			}

			primaryKey.k(name, value);
		}

		public void L(hDB source, string password, string directory)
		{
			// Replaces this object's contents with a secret version of source. Each subkey needs a
			// file that subkey.c locates under directory, and the method throws 114 on the first
			// one missing. User ids, signatures and attributes are added from source directly, not
			// through Clone() as in d().
			converted = true;
			PgpSecretKeyPacket secretKey = new PgpSecretKeyPacket();
			primaryKey = secretKey;
			// The secret primary key is built from source's public primary key and the password.
			secretKey.t(source.primaryKey);
			secretKey.s(password);
			subkeys.Clear();
			TextBuffer path = new TextBuffer();
			int index = 0;
			while (index < source.subkeys.Count)
			{
				hDx subkey = (hDx)source.subkeys[index];
				path.G();
				subkey.c(directory, path);
				if (!hvx.jD(path.m()))
				{
					throw new ComponentException(114, "Cannot find private key file for subkey");
				}

				hDx secretSubkey = null;
				secretSubkey = new hDx();
				secretSubkey.t(subkey, path.m());
				subkeys.Add(secretSubkey);
				++index;
			}

			userIds.Clear();
			index = 0;
			while (index < source.userIds.Count)
			{
				userIds.Add(source.userIds[index]);
				++index;
			}

			keySignatures.Clear();
			index = 0;
			while (index < source.keySignatures.Count)
			{
				keySignatures.Add(source.keySignatures[index]);
				++index;
			}

			userAttributes.Clear();
			index = 0;
			while (index < source.userAttributes.Count)
			{
				userAttributes.Add(source.userAttributes[index]);
				++index;
			}

			// The cached user id texts are taken from source, so UpdateUserIds does not rebuild
			// them.
			primaryUserId.Rz(source.primaryUserId);
			otherUserIds.Rz(source.otherUserIds);
		}

		/// <summary>
		/// Returns the first key signature whose MNU() holds, or -1. Several methods rely on the
		/// first match being the one used.
		/// </summary>
		private int GetRevocationIndex()
		{
			int index = 0;
			while (index < keySignatures.Count)
			{
				hDT signature = (hDT)keySignatures[index];
				if (signature.MNU())
				{
					return index;
				}

				++index;
			}

			return -1;
		}

		/// <summary>
		/// An empty keyId, or one for which Rq("*") holds, picks a key automatically. Any other
		/// keyId is resolved as a user id or a key id.
		/// </summary>
		private PgpPublicKeyPacket FindKey(string keyId, bool forEncryption, bool forSigning, int mode)
		{
			TextBuffer message = new TextBuffer();
			message.p(keyId);
			hDA userId = null;
			hDx subkey = null;
			if (message.d() == 0 || message.Rq("*"))
			{
				message.G();
				userId = (hDA)userIds[0];
				// mode 2 means the newest suitable key, mode 1 means reject expired keys, and
				// other values ignore expiry.
				bool newest = mode == 2;
				bool checkExpiry = newest || mode == 1;
				bool expired = a();
				PgpPublicKeyPacket found = null;
				// When expiry matters and the primary key is expired, the whole key is rejected
				// before any subkey is looked at.
				if (checkExpiry && expired)
				{
					message.p(hvx.jS(128));
					message.y(" The primary key is expired.");
					AppendExpirationInfo(message);
					throw new ComponentException(128, message.m());
				}

				// Usage flags from the first user id go to hvx.s only when that user id's m()
				// holds. Otherwise -1 is passed.
				if (hvx.s((Int32)primaryKey.w(), userId.m() ? userId.n() : -1, forEncryption, forSigning))
				{
					if (newest)
					{
						if (!expired)
						{
							found = primaryKey;
						}
					}
					else if (!checkExpiry || !expired)
					{
						// A suitable primary key is returned at once for signing. For encryption
						// it is only a fallback, so a suitable subkey found below takes
						// precedence.
						if (forSigning)
						{
							return primaryKey;
						}
						else
						{
							found = primaryKey;
						}
					}

					if (found == null)
					{
						message.p("The primary key is suitable but expired.");
						AppendExpirationInfo(message);
					}
				}

				int index = 0;
				while (index < subkeys.Count)
				{
					subkey = (hDx)subkeys[index];
					// Subkeys whose o() holds, or that hvx.s rejects for this use, are skipped
					// silently.
					if (subkey.o() || (!hvx.s(subkey.b(), subkey.L() ? subkey.a() : -1, forEncryption, forSigning)))
					{
						++index;
						continue;
					}

					if (checkExpiry && subkey.d())
					{
						// Expired subkeys are skipped, and their ids are collected into the
						// message for the final error.
						message.F("The subkey %s is expired.", subkey.w());
						++index;
						continue;
					}

					if (newest)
					{
						PgpPublicKeyPacket candidate = subkey.F();
						// In newest mode, the candidate with the larger s() value wins. With
						// primary s()=100 and subkeys 50 and 200, the subkey with 200 is returned.
						if (found == null || ((found != null) && (found.s() < candidate.s())))
						{
							found = candidate;
							++index;
							continue;
						}
					}
					else
					{
						return subkey.F();
					}

					++index;
				}

				if (found == null)
				{
					throw new ComponentException(128, hvx.jS(128) + " " + message.m());
				}

				return found;
			}
			else
			{
				// A keyId that matches a user id resolves to the primary key (index 0). Otherwise
				// it is looked up by fingerprint or key id.
				int index = X(keyId) ? 0 : -1;
				if (index <= -1)
				{
					index = FindKeyIndex(keyId);
				}

				if (index == 0)
				{
					// An explicit id skips the expiry test and user id flags: -1 is passed as
					// flags, and null is returned if the key is unsuitable.
					if (hvx.s((Int32)primaryKey.w(), -1, forEncryption, forSigning))
					{
						return primaryKey;
					}
				}
				else if (index > 0)
				{
					subkey = (hDx)subkeys[index - 1];
					if (!subkey.o() && (hvx.s(subkey.b(), subkey.L() ? subkey.a() : -1, forEncryption, forSigning)))
					{
						return subkey.F();
					}
				}

				return null;
			}
		}

		private void CheckRevoked(long time)
		{
			if (this.s())
			{
				Int32 reason = this.o();
				bool revoked = false;
				// For reasons 1 and 3 with a nonzero time, the revocation's k(time) decides. For
				// any other reason, or time 0, the revocation always throws 139.
				if (time != 0L && (reason == 1 || reason == 3))
				{
					hDT revocation = (hDT)keySignatures[GetRevocationIndex()];
					revoked = !revocation.k(time);
				}
				else
				{
					revoked = true;
				}

				if (revoked)
				{
					throw new ComponentException(139, "The key is revoked.");
				}
			}

			return;
		}

		private void UpdateUserIds(bool force)
		{
			// Returns early when the cache is filled, unless force is set.
			if (!force && primaryUserId.d() > 0)
			{
				return;
			}

			primaryUserId.G();
			otherUserIds.G();
			if (userIds.Count <= 0)
			{
				return;
			}

			hDA userId = null;
			if (userIds.Count == 1)
			{
				userId = (hDA)userIds[0];
				primaryUserId.p(userId.d());
				return;
			}

			hDA primary = null;
			// The scan starts at index 0, so every user id takes part in the comparison.
			int index = 0;
			while (index < userIds.Count)
			{
				userId = (hDA)userIds[index];
				// A later user id replaces the current choice when its p() returns true against
				// it, so among several that win, the last one is kept.
				if ((primary != null) && (!userId.p(primary)))
				{
					++index;
					continue;
				}

				primary = userId;
				++index;
			}

			if (primary == null)
			{
				return;
			}

			primaryUserId.p(primary.d());
			index = 0;
			while (index < userIds.Count)
			{
				userId = (hDA)userIds[index];
				if (userId == primary)
				{
					++index;
					continue;
				}

				// The non-primary user ids are joined with ", ", in list order.
				if (otherUserIds.d() > 0)
				{
					otherUserIds.y(", ");
				}

				otherUserIds.y(userId.d());
				++index;
			}
		}

		private int FindUserIdIndex(string userId)
		{
			if (hvx.jf(userId))
			{
				return -1;
			}

			TextBuffer rTemp = new TextBuffer();
			rTemp.V('<');
			rTemp.y(userId);
			rTemp.V('>');
			TextBuffer text = new TextBuffer();
			text.p(userId);
			bool isEmail = text.Rw("@") > 0;
			int index = 0;
			while (index < userIds.Count)
			{
				hDA entry = (hDA)userIds[index];
				text.p(entry.d());
				if (text.RH(userId))
				{
					return index;
				}

				if (isEmail && text.Rw(rTemp.m()) > 0)
				{
					return index;
				}

				++index;
			}

			return -1;
		}

		/// <summary>
		/// Returns 0 for the primary key, n+1 for subkeys[n], and -1 for no match or an empty id.
		/// Both the hex fingerprint and the hex key id are compared with Rd.
		/// </summary>
		private int FindKeyIndex(string keyId)
		{
			if (hvx.jf(keyId))
			{
				return -1;
			}

			TextBuffer rTemp = new TextBuffer();
			L(rTemp);
			TextBuffer keyIdText = new TextBuffer();
			E(keyIdText, true);
			if (rTemp.Rd(keyId) || keyIdText.Rd(keyId))
			{
				return 0;
			}

			int index = 0;
			while (index < subkeys.Count)
			{
				hDx subkey = (hDx)subkeys[index];
				rTemp.p(subkey.V());
				keyIdText.p(subkey.w());
				if (rTemp.Rd(keyId) || keyIdText.Rd(keyId))
				{
					return index + 1;
				}

				++index;
			}

			return -1;
		}

		private void AddSubkeySignature(hlU signature)
		{
			// Only signature types 24, 25, 40 and 32 are handled, and they attach to the most
			// recently added subkey. 24 and 25 go to subkey.y, and 40 and 32 go to subkey.w.
			if (signature.k() != 24 && signature.k() != 25 && signature.k() != 40 && signature.k() != 32)
			{
				return;
			}

			if (primaryKey == null)
			{
				throw new ComponentException(119, "Missing Primary key packet.");
			}

			if (subkeys.Count <= 0)
			{
				throw new ComponentException(119, "Missing User Id packet.");
			}

			hDx subkey = (hDx)subkeys[subkeys.Count - 1];
			if (signature.k() == 24 || signature.k() == 25)
			{
				subkey.y(signature);
				return;
			}

			subkey.w(signature);
		}

		private void AddUserIdSignature(hlU signature)
		{
			// Signature types 16 to 19 attach to the latest user id. When the signature's first 8
			// Jc() bytes equal the primary key id they go through m, otherwise through u.
			if (signature.k() < 16 || signature.k() > 19)
			{
				return;
			}

			if (primaryKey == null)
			{
				throw new ComponentException(119, "Missing Primary key packet.");
			}

			if (userIds.Count <= 0)
			{
				throw new ComponentException(119, "Missing User Id packet.");
			}

			hDA userId = (hDA)userIds[userIds.Count - 1];
			TextBuffer keyId = new TextBuffer();
			primaryKey.a(keyId);
			if (keyId.r(signature.Jc(), 8))
			{
				userId.m(signature, 0);
				return;
			}

			userId.u(signature, 0);
		}

		private void AppendExpirationInfo(TextBuffer output)
		{
			// Repeats the expiry computation of a() and writes each input of it, so an expiry
			// error shows the numbers behind it.
			output.y("\nFingerprint: ");
			this.L(output);
			long creationTime = primaryKey.s();
			output.y(", CreationTime: ");
			output.w(creationTime);
			long expirationTime = 0L;
			if (primaryKey.m() == 4)
			{
				hDA userId = (hDA)userIds[0];
				expirationTime = userId.o();
			}
			else if (primaryKey.m() == 3)
			{
				Int32 expireDays = primaryKey.y();
				expirationTime = hvx.G(expireDays);
				output.y(", KeyExpireDays: ");
				output.o(expireDays);
			}

			output.y(", KeyExpirationTime: ");
			output.w(expirationTime);
			output.y(", Now: ");
			output.w(hvx.V());
			output.y(", Expired at: ");
			output.w(creationTime + expirationTime * 1000L);
		}

		public static void y(Byte[] data, int length, SfU keys, bool lenient, TextList log)
		{
			if (data == null || length <= 0)
			{
				return;
			}

			SfU packets = new SfU();
			hle.X(packets, data, length);
			if (packets.Count <= 0)
			{
				return;
			}

			// The states are: 0 starts a key, 1 reads signatures after a key packet, 6 reads
			// signatures with no key packet, 2 expects a user id, 3 reads user ids and their
			// signatures, 4 reads attributes, and 5 reads subkeys. Decrementing index makes the
			// next state re-read the same packet.
			int state = 0;
			hDB key = null;
			TextBuffer errors = new TextBuffer();
			int index = 0;
			while (index < packets.Count)
			{
				hDv packet = (hDv)packets[index];
				// Packets with I() of 12 are ignored in every state.
				if (packet.I() == 12)
				{
					++index;
					continue;
				}

				try
				{
					switch (state)
					{
					case 0:
						// A finished key is added to keys only when the next one starts, or after
						// the loop.
						if (key != null)
						{
							keys.Add(key);
						}

						key = new hDB();
						if (packet.I() == 6 || packet.I() == 5)
						{
							key.primaryKey = packet.I() == 6 ? ((PgpPublicKeyPacket)new PgpPublicKeyPacket()) : ((PgpPublicKeyPacket)new PgpSecretKeyPacket());
							key.primaryKey.Uf(packet.y(), packet.E());
							state = 1;
							break;
						}

						if (packet.I() == 2)
						{
							state = 6;
							// Signatures with no preceding key packet form a signatures-only
							// object. After the first such signature the state moves to 5.
							--index;
							break;
						}

						errors.p("Invalid key data. Unexpected packet type.");
						if (lenient)
						{
							break;
						}

						throw new ComponentException(117, errors.m());
					case 1:
					case 6:
						if (packet.I() == 2)
						{
							hDT signature = null;
							signature = new hDT();
							signature.F(key.primaryKey, (hlU)packet);
							key.keySignatures.Add(signature);
							if (state == 6)
							{
								state = 5;
							}
						}
						else
						{
							// The first packet that is not a signature ends the direct signatures
							// and must then be a user id, or state 2 reports an error.
							state = 2;
							--index;
						}

						break;
					case 2:
					case 3:
						if (packet.I() == 13)
						{
							hDA userId = null;
							userId = new hDA();
							userId.I((hlh)packet);
							key.userIds.Add(userId);
							state = 3;
						}
						else if (state != 2 && packet.I() == 2)
						{
							key.AddUserIdSignature((hlU)packet);
						}
						else
						{
							if (state == 2)
							{
								errors.p("Invalid key data. Expected User Id packet.");
								if (lenient)
								{
									break;
								}

								throw new ComponentException(117, errors.m());
							}

							// A packet that is neither a user id nor a signature moves on to
							// attributes. State 4 passes it to subkeys in the same way, and state
							// 5 passes it back to state 0.
							state = 4;
							--index;
						}

						break;
					case 4:
						if (packet.I() == 17)
						{
							hDO attribute = null;
							attribute = new hDO();
							attribute.y((hlP)packet);
							key.userAttributes.Add(attribute);
						}
						else if (packet.I() == 2)
						{
							// A signature in state 4 attaches to the most recently added
							// attribute.
							hDO attribute = (hDO)key.userAttributes[key.userAttributes.Count - 1];
							attribute.V((hlU)packet);
						}
						else if (packet.I() == 13)
						{
							state = 3;
							--index;
						}
						else
						{
							state = 5;
							--index;
						}

						break;
					case 5:
						if (packet.I() == 14 || packet.I() == 7)
						{
							hDx subkey = null;
							subkey = new hDx();
							subkey.j((PgpPublicKeyPacket)packet);
							key.subkeys.Add(subkey);
						}
						else if (packet.I() == 2)
						{
							key.AddSubkeySignature((hlU)packet);
						}
						else
						{
							state = 0;
							--index;
						}

						break;
					}
				}
				catch (ComponentException ex)
				{
					if (!lenient)
					{
						// Strict loading stops at the first error. Lenient loading collects the
						// message and goes on to recover.
						throw ex;
					}
					else
					{
						errors.y(ex.t());
					}
				}

				if (lenient && errors.d() > 0)
				{
					// Recovery skips ahead to the next packet of type 6 or 5. If one is found, the
					// broken key is reported and dropped. If the data ends instead, the key is
					// kept in hand, state returns to 0, and the final check below reports it.
					++index;
					while (index < packets.Count)
					{
						packet = (hDv)packets[index];
						if (packet.I() == 6 || packet.I() == 5)
						{
							--index;
							break;
						}

						++index;
					}

					if (index != packets.Count)
					{
						hDB.ReportLoadError(key, errors.m(), log);
						if (key != null)
						{
							key = null;
						}
					}

					state = 0;
					errors.G();
				}

				++index;
			}

			// A key counts only once it reached state 2 or later. For example, [6, 2, 13, 2, 14,
			// 2] ends in state 5 and is added, while a lone [6] ends in state 1 and fails.
			if (key != null && state >= 2)
			{
				keys.Add(key);
			}
			else
			{
				if (!lenient)
				{
					throw new ComponentException(117, "Invalid key data.");
				}

				hDB.ReportLoadError(key, "Invalid key data.", log);
			}

			return;
		}

		public static void I(hDB key, bool validate, SfU packets)
		{
			// Packets are written in the order primary key, key signatures, each user id with its
			// signatures, each attribute with its signatures, and each subkey with its signatures.
			// Without validate, a null primary key or an empty user id list is written as is.
			if (validate && key.primaryKey == null)
			{
				throw new ComponentException(118, "Invalid key structure. Key must has primary key packet.");
			}

			packets.Add(key.primaryKey);
			int index = 0;
			while (index < key.keySignatures.Count)
			{
				hDT signature = (hDT)key.keySignatures[index];
				packets.Add(signature.MNR());
				++index;
			}

			// This check runs after the primary key and its signatures are already in packets, so
			// on failure packets is left partly filled.
			if (validate && key.userIds.Count <= 0)
			{
				throw new ComponentException(118, "Invalid key structure. Key must has one user id packet at least.");
			}

			index = 0;
			while (index < key.userIds.Count)
			{
				hDA userId = (hDA)key.userIds[index];
				packets.Add(userId.X());
				userId.V(packets);
				++index;
			}

			index = 0;
			while (index < key.userAttributes.Count)
			{
				hDO attribute = (hDO)key.userAttributes[index];
				packets.Add(attribute.y());
				attribute.s(packets);
				++index;
			}

			index = 0;
			while (index < key.subkeys.Count)
			{
				hDx subkey = (hDx)key.subkeys[index];
				packets.Add(subkey.F());
				subkey.k(packets);
				++index;
			}

			return;
		}

		private static void ReportLoadError(hDB key, string message, TextList log)
		{
			TextBuffer keyId = new TextBuffer();
			TextBuffer text = new TextBuffer();
			if (key != null && !key.L())
			{
				try
				{
					// The key id is added when available. An error while reading it is ignored, so
					// the log entry is still written.
					key.E(keyId, true);
				}
				catch (System.Exception)
				{
				}
			}

			text.p("Failed to load key. ");
			text.y(message);
			if (keyId.d() > 0)
			{
				text.y(" Key Id: ");
				text.y(keyId.m(), keyId.d());
			}

			log.RU(text.m(), text.d());
			return;
		}
	}
}
