/*
 * Serializable preference record for a Trello board, plus the enums its fields use. Every field is
 * nullable or a reference type and is marked PropertyRequirement(false), so any of them may be
 * left unset. The @ prefix lets the C# keywords private and public serve as enum member names, and
 * those members are named private and public without the @.
 */
using System;
using UnityEngine;
using EasyFeedback.Core;
using UnityEngine.Scripting;
using EasyFeedback.Core.Serialization;

namespace EasyFeedback.APIs
{
    // Template Status
    [Preserve]
    public enum PermissionLevel
    {
        org, @private, @public
    }

    // Accessibility Settings
    [Preserve]
    public enum AccessibilityLevel
    {
        /// <summary>
        /// Shared by the voting and comments fields, ordered from disabled to public.
        /// </summary>
        disabled, members, observers, org, @public
    }

    /// <summary>
    /// Only the invitations field below uses this enum.
    /// </summary>
    [Preserve]
    public enum Invitations
    {
        admins, members
    }

    /// <summary>
    /// Only the cardAging field below uses this enum.
    /// </summary>
    [Preserve]
    public enum CardAgeMode
    {
        regular, pirate
    }

    /// <summary>
    /// API for Trello Prefs
    /// </summary>
    [Serializable]
    public struct Prefs
    {
        // Template Status
        [SerializeField, PropertyRequirement(false)]
        public Nullable<PermissionLevel> permissionLevel;

        // Accessibility Settings
        [SerializeField, PropertyRequirement(false)]
        public Nullable<AccessibilityLevel> voting;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<AccessibilityLevel> comments;

        [SerializeField, PropertyRequirement(false)]
        public Nullable<Invitations> invitations;
        /// <summary>
        /// A null Nullable&lt;bool&gt; stays distinct from false, so an absent setting is not read
        /// as off.
        /// </summary>
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> selfJoin;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> cardCovers;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<CardAgeMode> cardAging;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> calendarFeedEnabled;

        // Background Customizations
        [SerializeField, PropertyRequirement(false)]
        public string background;
        /// <summary>
        /// Typed as object, so any value shape is accepted for the background image.
        /// </summary>
        [SerializeField, PropertyRequirement(false)]
        public object backgroundImage;
        [SerializeField, PropertyRequirement(false)]
        public object backgroundImageScaled;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> backgroundTile;
        [SerializeField, PropertyRequirement(false)]
        public string backgroundBrightness;
        [SerializeField, PropertyRequirement(false)]
        public string backgroundColor;

        // Permissions
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> canBePublic;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> canBeOrg;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> canBePrivate;
        [SerializeField, PropertyRequirement(false)]
        public Nullable<bool> canInvite;
    }
}
