/*
 * Decodes an SFTP name reply from a byte range into a request id and an array of items, and
 * formats it for logs. The constructor rejects any type byte other than 104, then reads the id, an
 * item count and that many items in order from one reader.
 */
using System;

using System.Text;
using System.Collections;

namespace draralor {
    internal class bxaaz : ojmox {

		// message type of a name reply
		private const byte SSH_FXP_NAME = 104;

		// decoded fields
		private uint mRequestId;
		private Rebex.Net.SftpItem[] items;
		private bool mShowDetails;
		// properties
		public uint RequestId {
			get { return this.mRequestId; }
		}
		public Rebex.Net.SftpItem[] hgrwi {
			get { return this.items; }
		}


		public bxaaz(byte[] buffer, int offset, int count, Encoding encoding, int version, bool workaroundWsFtp) :
			base(){

			mhwqh ba = new mhwqh(buffer, offset, count, encoding);

			// real type
			byte packetType = (byte)ba.nrumc();

			// validate type
			if (packetType != SSH_FXP_NAME) {
				// Any other packet type stops construction before any field is set.
				throw new InvalidOperationException("Invalid message.");
			}
			{
				this.mRequestId = ba.zoxhg();

				uint count2 = (uint)ba.zoxhg();

				ArrayList itemsAList = new ArrayList();
				for (uint i = 0; i < count2; i++) {
					// Each item reads its own fields from the shared reader, so they must be read
					// in packet order.
					Rebex.Net.SftpItem item = new Rebex.Net.SftpItem(ba, version, workaroundWsFtp);
					itemsAList.Add(item);
				}
				this.items = (Rebex.Net.SftpItem[])itemsAList.ToArray(typeof(Rebex.Net.SftpItem));
			}
		}

		// helper properties
		internal bool jouoi {
			get {
				return this.mShowDetails;
			}
			set {
				this.mShowDetails = value;
			}
		}
			
		// create human readable string reprensatation of object
		public override string ToString() {
			
            if (!jouoi)

                return licmh.cubxy("SSH_FXP_NAME ({0}, {1} item{2})", mRequestId, items.Length, (items.Length == 1) ? "" : "s");

            // With details on, exactly one item shows its path; other counts, e.g. 3, fall through
            // to the count form '3 items'.
            if (items.Length == 1)

                return licmh.cubxy("SSH_FXP_NAME ({0}, '{1}')", mRequestId, items[0].Path);

            return licmh.cubxy("SSH_FXP_NAME ({0}, {1} item{2})", mRequestId, items.Length, (items.Length == 1) ? "" : "s");

		}

	}

}
