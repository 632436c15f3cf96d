using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// URoleName and URoleID are set separately. Nothing here keeps them consistent.
    /// </summary>
    [Serializable()]
    public class SimplePstUser
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UName { get; set; }
        /// <summary>
        /// 用户密码
        /// </summary>
        public string UPwd { get; set; }
        /// <summary>
        /// 用户角色
        /// </summary>
        public string URoleName { get; set; }
        /// <summary>
        /// 用户角色ID
        /// </summary>
        public int URoleID { get; set; }
    }
}
