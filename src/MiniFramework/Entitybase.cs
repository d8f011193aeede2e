/*
 * A MonoBehaviour that carries an entity's tag, resource name and its EntityLogic data through a
 * plain property.
 */
using UnityEngine;
namespace MiniFramework {
	public class Entitybase : MonoBehaviour {
		public EntityTag type;

		protected Transform trs;

		public string resName = string.Empty;

		private EntityLogic _logic;
		public EntityLogic logic {
			get {
				return _logic;
			}
			set {
				_logic = value;
			}
		}

	}
}
