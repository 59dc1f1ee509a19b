/*
 * Holds one static flag saying whether the program runs deployed. It starts false, so IsLocal
 * returns true until SetDeployed(true) is called.
 */
using System;
using flash.net;
using flash.utils;
using _root;

namespace engine.core
{
public class RxLaunchEnvironment : _root.Object
{
private static bool s_isDeployed;

[_root.inlineAttribute]
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
public static bool IsLocal()
{
return !RxLaunchEnvironment.s_isDeployed;
}

[_root.inlineAttribute]
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
public static bool IsDeployed()
{
return RxLaunchEnvironment.s_isDeployed;
}

public static void SetDeployed(bool state)
{
RxLaunchEnvironment.s_isDeployed = state;
}
}
}
