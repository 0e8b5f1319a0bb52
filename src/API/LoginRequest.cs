/*
 * Carries Email and Senha as plain settable strings, with no validation.
 */
namespace BrileDex.API
{
    class LoginRequest
    {
         public string Email { get; set; }
         public string Senha { get; set; }
     }
}
