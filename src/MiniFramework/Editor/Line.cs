/*
 * Declares an EntityLogic subclass in the editor namespace that adds nothing.
 */
using UnityEngine;
namespace MiniFramework.Editor {
	public class Line : EntityLogic {
	}
}
