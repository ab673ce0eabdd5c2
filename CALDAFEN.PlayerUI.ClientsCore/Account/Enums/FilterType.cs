/*
 * Filter choices, each tagged with a Display attribute whose Name is a key string such as
 * Key_Today.
 */
using System.ComponentModel.DataAnnotations;
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Enums;
public enum FilterType
{
    [Display(Name = "Key_Today")]
    Today, 
    [Display(Name = "Key_Upcoming")]
    Upcoming, 
    [Display(Name = "Key_Futures")]
    Futures,
    [Display(Name = "Key_MWH2H")]
    MultiWayHeadToHead
}
