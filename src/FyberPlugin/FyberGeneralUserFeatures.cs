/*
 * Enumerations of user profile values grouped in the FyberPlugin namespace. Each value comes from
 * its position: for example, other is 0 in UserEducation but 8 in UserEthnicity, so the same name
 * maps to different numbers.
 */
namespace FyberPlugin
{
    public enum UserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }

    public enum UserConnection
    {
        wifi,
        three_g
    }

    public enum UserGender
    {
        male,
        female,
        other
    }
}
