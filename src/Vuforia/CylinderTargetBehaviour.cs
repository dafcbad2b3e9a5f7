/*
 * Gives the Vuforia base class a concrete component type and adds no members of its own.
 */
using UnityEngine;

namespace Vuforia {
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour {
	
	}
}
