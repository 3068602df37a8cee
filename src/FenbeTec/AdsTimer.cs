/*
 * Measures a fixed delay against Time.time from the moment Start is called. For example, a delay
 * of 30 started at 10 finishes at 40, and RemainingTime reads -5 at 45.
 */
using UnityEngine;

namespace FenbeTec {
    public class AdsTimer {
        float delay;
        float startTime;

        public AdsTimer(float delay) {
            this.delay = delay;
        }

        public void Start() {
            startTime = Time.time;
        }

        public bool IsFinished() {
            return Time.time >= FinishTime;
        }

        public float RemainingTime {
            get {
                return FinishTime - Time.time;
            }
        }

        float FinishTime {
            get {
                return startTime + delay;
            }
        }

    }
}
