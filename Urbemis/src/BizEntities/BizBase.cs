using System;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Base of the business objects: each carries its edit state.
    /// </summary>
    [Serializable()]
    public abstract class BizBase
    {
        public enum BizObjectStateEnum
        {
            unchanged,
            added,
            modified,
            deleted
        }

        private BizObjectStateEnum _bizObjectState = BizObjectStateEnum.unchanged;

        public BizObjectStateEnum BizObjectState
        {
            get { return _bizObjectState; }
            set { _bizObjectState = value; }
        }
    }
}
