using System;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Tuning of one interaction variant, held by an InteractionParams asset.
    /// </summary>
    [Serializable]
    public class InteractionData
    {
        /// <summary>Which interaction this tunes.</summary>
        public InteractionType Type;

        /// <summary>Seconds the interaction lasts.</summary>
        public float Time;

        /// <summary>Whether the interaction spawns at a random position instead of Position.</summary>
        public bool RandomPosition;

        /// <summary>Spawn position when RandomPosition is off.</summary>
        public Vector3 Position;

        /// <summary>Whether the interaction starts at a random rotation.</summary>
        public bool RandomRotation;

        /// <summary>Seconds for one turn of a rotating player marker.</summary>
        public float RotationTime;

        /// <summary>Starting shrink speed of a tapping target.</summary>
        public float InitialScaleSpeed;

        /// <summary>Change of the shrink speed a second.</summary>
        public float ScaleAcceleration;

        /// <summary>Growth a tap gives at the start of the fill.</summary>
        public float TapAmountStart;

        /// <summary>Growth a tap gives at the end of the fill.</summary>
        public float TapAmountEnd;

        /// <summary>Scale of the player marker at the start.</summary>
        public float PlayerScaleStart;

        /// <summary>Scale of the player marker at the end.</summary>
        public float PlayerScaleEnd;

        /// <summary>Scale of the target marker.</summary>
        public float TargetScale;

        /// <summary>Movement a second of a moving player marker.</summary>
        public Vector3 Velocity;

        /// <summary>Size or place of the target zone, as a fraction.</summary>
        public float ZoneLine;
    }
}
