// Replaces AdvantageClientEngine.ACE of the Advantage client engine: the one native call the program makes,
// AdsCreateIndex61, defines an index tag on the table of an extended reader's AdsHandle.
using System;
using Advantage.Data.Provider;

namespace AdvantageClientEngine
{
	public static class ACE
	{
		public const uint ADS_DEFAULT = 0;

		public static uint AdsCreateIndex61(IntPtr hObj, string pucFileName, string pucTag, string pucExpr, string pucCondition,
			string pucWhile, uint ulOptions, uint ulPageSize, out IntPtr phIndex)
		{
			phIndex = IntPtr.Zero;
			AdsExtendedReader reader = AdsExtendedReader.FromHandle(hObj);
			if (reader == null) return 5018;
			reader.CreateIndex(pucTag, pucExpr);
			phIndex = hObj;
			return 0;
		}
	}
}
