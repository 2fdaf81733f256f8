/*
 * Runs a car reset as a timed state machine: StartReset sets two deadlines and enters Move, and
 * the caller polls Update, which reports each transition. Move lasts one Update, Wait ends 600 ms
 * after StartReset, and Rejoin ends 3000 ms after that before returning to None.
 */
using System;

namespace MF1ServerOperations.Shared.Race
{
    public class ResetHandler
    {
        public enum ResetState
        {
            None,
            Move,
            Wait,
            Rejoin
        }

        public enum UpdateResult
        {
            NoStateChange,
            StateChanged
        }

        private const int RESET_MOVE_TIME_MS = 600;
        private const int RESET_REJOIN_TIME_MS = 3000;

        private ResetState m_currentState;

        public ResetState CurrentState
        {
            get { return m_currentState; }
            set { m_currentState = value; }
        }

        private DateTime m_resetRejoinTime;
        private DateTime m_resetMoveTime;

        public UpdateResult Update()
        {
            UpdateResult result = UpdateResult.NoStateChange;

            // Deadlines are checked only when polled, so a transition happens on the first Update
            // after its deadline, and each call advances at most one state.
            switch (m_currentState)
            {
                case ResetState.Move:
                    m_currentState = ResetState.Wait;
                    result = UpdateResult.StateChanged;
                    break;
                case ResetState.Wait:
                    if (DateTime.UtcNow > m_resetMoveTime)
                    {
                        m_currentState = ResetState.Rejoin;
                        result = UpdateResult.StateChanged;
                    }
                    break;
                case ResetState.Rejoin:
                    if (DateTime.UtcNow > m_resetRejoinTime)
                    {
                        m_currentState = ResetState.None;
                        result = UpdateResult.StateChanged;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        public void StartReset()
        {
            m_resetMoveTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(RESET_MOVE_TIME_MS);
            // Measured from the move deadline: a start at t ends Wait at t+600 ms and Rejoin at
            // t+3600 ms.
            m_resetRejoinTime = m_resetMoveTime + TimeSpan.FromMilliseconds(RESET_REJOIN_TIME_MS);

            m_currentState = ResetState.Move;
        }
    }
}
