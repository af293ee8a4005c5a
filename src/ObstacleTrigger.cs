/*
 * Component with no fields or methods; it adds no behaviour on its own.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstacleTrigger : MonoBehaviour
{
}
