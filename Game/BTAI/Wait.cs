using UnityEngine;

namespace BTAI
{
    /// <summary>
    /// Answers Continue until its seconds of game time have passed since its first Tick, then
    /// Success.
    /// </summary>
    public class Wait : BTNode
    {
        float seconds;
        float future = -1;

        public Wait(float seconds)
        {
            this.seconds = seconds;
        }

        public override BTState Tick()
        {
            if (future < 0)
            {
                future = Time.time + seconds;
            }
            if (Time.time >= future)
            {
                future = -1;
                return BTState.Success;
            }
            return BTState.Continue;
        }

        public override void Reset()
        {
            future = -1;
        }
    }
}
