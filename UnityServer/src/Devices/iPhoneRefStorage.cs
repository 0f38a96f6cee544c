/*
 * Holds a one-time initialisation flag: the first init call sets it, and later calls do nothing.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityServer.IO;

namespace UnityServer.Devices
{
public static class iPhoneRefStorage
{
	public static void init(){
		if(!initialised){
		initialised=true;
		}
	}
	
	static bool initialised=false;
}
}
