/*
 * Wraps a list of AnimInfo clip entries, set through the constructor or property.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimSequence {

	public List<AnimInfo> animPairList { get; set; }

	public AnimSequence() {
	}

	public AnimSequence(List<AnimInfo> animPairList_) {
		this.animPairList = animPairList_;
	}
}
