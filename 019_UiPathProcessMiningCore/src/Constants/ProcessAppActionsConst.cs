/*
 * Combines ProcessAppActions flags into two preset sets. The editor set grants View, Edit, Delete
 * and EditData. The creator set ORs ManageAccess onto that, so it is a strict superset of the
 * editor set.
 */
using UiPath.ProcessMining.Core.Model.Permissions;
using ProcessAppActions = UiPath.ProcessMining.Core.Model.Permissions.ProcessAppActions;

namespace UiPath.ProcessMining.Core.Constants
{
    public static class ProcessAppActionsConst
    {
        public const ProcessAppActions AppEditorActions = ProcessAppActions.View | ProcessAppActions.Edit | ProcessAppActions.Delete | ProcessAppActions.EditData;
        public const ProcessAppActions AppCreatorActions = AppEditorActions | ProcessAppActions.ManageAccess;
    }
}
