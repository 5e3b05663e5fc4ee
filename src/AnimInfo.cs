using UnityEngine;

public class AnimInfo {

	public string animClipName { get; set; }
	public float speed { get; set; }
	public float damageMultiplier { get; set; }		// for attack mesh sequences : first attack 100% damage, 2nd 50% e.g.

	/// <summary>
	/// Omitting damageMultiplier_ leaves it at 0.
	/// </summary>
	public AnimInfo(string animClipName_, float speed_, float damageMultiplier_ = 0) {
		this.animClipName = animClipName_;
		this.speed = speed_;
		this.damageMultiplier = damageMultiplier_;
	}

}
