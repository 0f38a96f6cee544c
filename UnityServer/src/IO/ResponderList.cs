/*
 * Keeps Responders under increasing integer ids; Add returns the new id and GetAtIndex hands back
 * and removes that entry, so each id resolves once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityServer.IO
{
	public class ResponderList
	{
		Dictionary<int, Responder> responders = new Dictionary<int, Responder>();
		int id = 0;

		public ResponderList()
		{
		}

        public int Add(Responder responder)
        {
            int id = GetNextId();
            responders.Add(id, responder);
            return id;
        }

        public Responder GetAtIndex(int i) {

            Responder res = null;

            // A missing or already taken id leaves res null, which is returned.
            if (responders.TryGetValue(i, out res))
            {
                responders.Remove(i);
            }
            
            return res;
        }

		private int GetNextId()
		{
			// Post-increment gives ids 0, 1, 2 in turn.
			return id++;
		}
	}
}
