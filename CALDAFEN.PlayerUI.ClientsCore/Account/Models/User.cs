/*
 * Describes an account holder by ids, name and contact fields, with nested settings and metadata
 * objects that stay null until assigned.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

using System.Text.Json.Serialization;

public class User
{
    public int Id { get; set; }
    public int AgentId { get; set; }
    public string Title { get; set; }
    public string Name { get; set; }
    public string LastName { get; set; }
    public string Username { get; set; }
    public string Email { get; set; }
    public UserSettings Settings { get; set; }
    public PlayerMetadata Metadata { get; set; }
}
