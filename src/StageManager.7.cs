using UnityEngine;
using Boo.Lang;

[System.Serializable]
public partial class StageManager : MonoBehaviour
{
	[System.Serializable]
	internal sealed partial class iy : GenericGenerator<WaitForSeconds>
	{
		internal int aua;
		internal StageManager aub;
		public iy(int line, StageManager self_)
		{
			aua = line;
			aub = self_;
		}
		/// <summary>
		/// Each enumeration starts a fresh iz from the stored line and owner, so the same iy can be
		/// run more than once without state carried over from an earlier run.
		/// </summary>
		public override global::System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new iz(aua, aub);

		[System.Serializable]
		internal sealed partial class iz : GenericGeneratorEnumerator<WaitForSeconds>, global::System.Collections.IEnumerator
		{
			internal GameObject auc;
			internal Transform aud;
			internal CinematicActions aue;
			internal int auf;
			internal Quaternion aug;
			internal Vector3 auh;
			internal int aui;
			internal Quaternion auj;
			internal Vector3 auk;
			internal int aul;
			internal Quaternion aum;
			internal Vector3 aun;
			internal int auo;
			internal Quaternion aup;
			internal Vector3 auq;
			internal int aur;
			internal StageManager aus;
			/// <summary>
			/// The line and owner are copied into aur and aus, the fields the step state reads
			/// from, because iz does not keep a reference to iy.
			/// </summary>
			public iz(int line, StageManager self_)
			{
				aur = line;
				aus = self_;
			}
		}
	}
}
