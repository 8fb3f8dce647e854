/*
 * Keeps one User ID packet together with its self signature and a list of further signatures, each
 * with a state byte and a note at the same index. SetSignature keeps the newest self signature and
 * moves an older incoming one to the further list. Verify checks the self signature against a
 * public key and records the outcome in _state. The preference getters read from the self
 * signature and fall back to defaults when hle.I returns true for it.
 */
using System;

namespace rxo240o
{
	/// <summary>A User ID of a PGP key together with its self signature and further signatures.</summary>
	internal sealed class PgpUserId : NxT, System.ICloneable
	{
		/// <summary>
		/// _state is 1 after SetUserId, 4 when Verify finds hle.I true for the self signature, 2
		/// after a successful check, or otherwise whatever state SetSignature was given.
		/// </summary>
		private int _state = 1;

        private hlh	_userId = new hlh();

        private hlU	_selfSignature = new hlU();
		private SfU	_signatures = new SfU();

		private TextBuffer _signatureStates = new TextBuffer();
		private TextList _signatureNotes = new TextList();

		private TextBuffer	_extraData = new TextBuffer();

		public PgpUserId()
		{
			_state = 1;
			_selfSignature.Reset();
		}

		/// <summary>Set the User ID packet.</summary>
        public void SetUserId(hlh userId)
		{
			_userId.SetRaw(userId.GetEncoded(), userId.GetLength());
			_state = 1;
		}

		/// <summary>Get the User ID packet.</summary>
        public hlh GetUserId()
		{
			hlh result = _userId;
			return result;
		}
		
		public string GetIdString()
		{
			string idData = _userId.m();
			return idData;
		}

		public uint GetKeyFlags()
		{
			uint flags = (uint) (!hle.I(_selfSignature) ? _selfSignature.JI() : 0);
			return flags;
		}

		public void GetSymmetricPreferences(TextBuffer buffer)
		{
			if (!hle.I(_selfSignature))
			{
				_selfSignature.b(buffer);
			}
			else
			{
				buffer.q(hvx.m());
			}
		}

		public void GetHashPreferences(TextBuffer buffer)
		{
			if (!hle.I(_selfSignature))
			{
				_selfSignature.t(buffer);
			}
			else
			{
				buffer.q(hvx.s());
			}
		}

		public void GetCompressionPreferences(TextBuffer buffer)
		{
			if (!hle.I(_selfSignature))
			{
				_selfSignature.s(buffer);
			}
			else
			{
				// Appends the first four bytes of the default table.
				buffer.E(PgpAlgorithms.CompressionAlgorithms, 4);
			}
		}

		public int GetKeyExpirationTime()
		{
			int expiration = !hle.I(_selfSignature) ? _selfSignature.Jd() : 0;
			return expiration;
		}

		public int GetKeyServerPreferences()
		{
			int keyServerPreferences = !hle.I(_selfSignature) ? _selfSignature.Ju() : 0;
			return keyServerPreferences;
		}

		public bool IsPrimaryUserId()
		{
			bool primary = !hle.I(_selfSignature) && _selfSignature.Jw();
			return primary;
		}

		/// <summary>Set the self signature, unless the current one is newer; then the signature is added
		/// to the further signatures.</summary>
		public void SetSignature(
			hlU	signature, int state)
		{
			// Ties are not newer. A current Jm of 100 against an incoming 90 appends the incoming
			// signature, while 100 against 100 replaces the self signature.
			if (!hle.I(_selfSignature) && HasNewerSignature(signature))
			{
				AddSignature(signature, state);
				return;
			}

			_state = state;
			_selfSignature.SetRaw(signature.GetEncoded(), signature.GetLength());
		}

		/// <summary>Append a signature to the further signatures.</summary>
		public void AddSignature(hlU signature, int state)
		{
			hlU packet = new hlU();
			packet.SetRaw(signature.GetEncoded(), signature.GetLength());
			_signatures.Add(packet);
			// Each signature gets one state byte (low eight bits only) and one empty note, which
			// keeps the three lists aligned by index.
			_signatureStates.z((byte) (state & 0xff));
			_signatureNotes.p("");
		}

		/// <summary>Determine if this self signature is newer than the other one.</summary>
		public bool HasNewerSignature(PgpUserId other)
		{
			bool res = HasNewerSignature(other._selfSignature);
			return res;
		}

		/// <summary>Determine if this self signature is newer than the given one.</summary>
		public bool HasNewerSignature(hlU signature)
		{
			bool res;

			if (hle.I(_selfSignature))
			{
				res = false;
			}
			else if (hle.I(signature))
			{
				res = true;
			}
			else
			{
				res = (_selfSignature.Jm() > signature.Jm());
            }

			return res;
        }

		public void CollectSignatures(SfU list)
		{
			if (!hle.I(_selfSignature))
			{
				list.Add(_selfSignature);
			}

			for (int index = 0; index < _signatures.Count; index++)
			{
				PgpPacket temp = (PgpPacket) _signatures[index];
				list.Add(temp);
			}
		}

        public void Verify(PgpPublicKeyPacket ring)
		{
			// States 2 and 4 end the check early, so a verified user ID is not checked again. A
			// failed check throws and leaves _state as it was, so the next call tries again.
			if (_state == 2 || _state == 4)
			{
				return;
			}

			if (hle.I(_selfSignature))
			{
				_state = 4;
				return;
			}

			bool result = _selfSignature.c(ring, (PgpPacket)_userId);

			if (!result)
			{
				throw new ComponentException(119, "UserId signature is not valid.");
			}

			_state = 2;
		}

        public override object Clone()
        {
            PgpUserId newPkt = new PgpUserId();
			// The further signatures are re-created below as new hlU packets from their encoded
			// bytes, so the clone does not share them. States, notes and extra data are then
			// copied.
			newPkt.SetUserId(_userId);
			newPkt.SetSignature(_selfSignature, _state);
			for (int index = 0; index < _signatures.Count; ++index)
			{
                hlU temp = new hlU();
				hlU rsp = (hlU) _signatures[index];
                temp.SetRaw(rsp.GetEncoded(), rsp.GetLength());
				
				newPkt._signatures.Add(temp);
			}

			newPkt._signatureStates.H(_signatureStates.u(), _signatureStates.d());
			for (int idx = 0; idx < _signatureNotes.w(); ++idx)
			{
				newPkt._signatureNotes.RU(_signatureNotes.w(idx), _signatureNotes.b(idx));
			}

			newPkt._extraData.H(_extraData.u(), _extraData.d());
			return newPkt;
        }
	}
}
