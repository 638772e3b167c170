/*
 * Empty subclass of CylinderTargetAbstractBehaviour; all its behaviour is inherited.
 */
using UnityEngine;

namespace Vuforia
{
public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
{
}
}
