/*
 * Declares a role-form action type that exposes a static refresh event, and a helper class with
 * only a default constructor.
 */
using Zenrolor.Action.Base;
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.RoleManage
{
    public class initRoleFormAction : ChemicalWeighingAction, IAction
    {
        public static event EventHandler OnRefreshRole;

        public void Run(RuntimeParameter runtime)
        {
        }
    }

    public class RoleHelper
    {
        public RoleHelper()
        {
        }
    }
}
