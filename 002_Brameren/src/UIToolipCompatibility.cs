/*
 * Grid of class images listing the classes that cannot use a given gear.
 */
using LinqExtensions;

public class UIToolipCompatibility : SelectableGridViewHandler<ClassImageCell, PlayerClassIdentifier>
{
    public void SetNonCompatibleClassesForGear(GearIdentifier gearIdentifier)
    {
        PlayerClassIdentifier[] nonCompatibleClasses = DataManager.GearModel.GetNonCompatibleClasses(gearIdentifier);
        // When the array is empty, the previous data set is left in place and only the object is
        // deactivated.
        if (nonCompatibleClasses.Length > 0)
        {
            base.SetDataSet(nonCompatibleClasses.ToListSafe<PlayerClassIdentifier>());
            base.gameObject.SetActive(true);
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }
}
