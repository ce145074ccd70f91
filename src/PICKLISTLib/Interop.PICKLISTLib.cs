/*
 * Pick-list status codes from a COM type library. Negative values are navigation or cancel
 * results, zero is unknown, and positive values classify content as junk, spot or programming by
 * title state. TypeIdentifier lets this type match the COM type by identifier and name.
 */
namespace PICKLISTLib 
{

	[System.Runtime.InteropServices.TypeIdentifier("616263c8-b7d5-4db8-a42e-fc0c920db73f", "PICKLISTLib.StatusTypesEnum")]
	public enum StatusTypesEnum
	{
		IAircheckPickList_StatusTypeNoChange = -5, 
		IAircheckPickList_StatusTypeGoBack = -4, 
		IAircheckPickList_StatusTypeSkipForSession = -3, 
		IAircheckPickList_StatusTypeClose = -2, 
		IAircheckPickList_StatusTypeCancel = -1, 
		IAircheckPickList_StatusTypeCompletelyUnknown = 0, 
		IAircheckPickList_StatusTypeJunk = 1, 
		IAircheckPickList_StatusTypeUntitledSpot = 2, 
		IAircheckPickList_StatusTypeUntitledProgramming = 3, 
		IAircheckPickList_StatusTypePartiallyTitledSpot = 4, 
		IAircheckPickList_StatusTypePartiallyTitledProgramming = 5, 
		IAircheckPickList_StatusTypeFullyTitledSpot = 6, 
		IAircheckPickList_StatusTypeFullyTitledProgramming = 7, 
	}
}
