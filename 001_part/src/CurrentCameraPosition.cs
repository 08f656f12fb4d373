/*
 * Serializable enum of camera framing modes used while driving.
 */
using System;

[Serializable]
internal enum CurrentCameraPosition
{
    REGULAR_DRIVING,
    TURTLE_TIME_DRIVING,
    JUMPING,
}
