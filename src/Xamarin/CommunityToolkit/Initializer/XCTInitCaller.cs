/*
 * Provides CallInit, which runs Helpers.XCT.Init with no arguments.
 */
using Android.Runtime;

using Xamarin.Forms.Internals;

namespace Xamarin.CommunityToolkit.Initializer
{
			internal sealed class XCTInitCaller
		{
			public void CallInit()
			{
				Helpers.XCT.Init();
			}
		}
}
