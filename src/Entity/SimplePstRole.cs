using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// No access modifier, so the class is internal to its assembly.
    /// </summary>
    [Serializable()]
    class SimplePstRole
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 角色描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 角色ToString描述
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows only the role name, so a null RoleName gives an empty string.
            return string.Format("{0}", RoleName);
        }
    }
}
