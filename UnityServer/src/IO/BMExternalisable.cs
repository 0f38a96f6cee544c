/*
 * Lets an object write its fields to a BMStream and restore them from one.
 */
using UnityServer.IO;

namespace UnityServer.IO
{
	public interface BMExternalisable {
		
		void WriteExternal(BMStream output);
		void ReadExternal(BMStream input);
	}
}
