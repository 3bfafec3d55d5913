/*
 * Checks that a pending consent can be consumed only if it is approved, unexpired and has a grant.
 * The resumed request must also hash to the stored binding, regardless of parameter order or an
 * added cc_consent.
 */
using OpenIddict.Abstractions;
using Xunit;

namespace Dravobex.ContentCentral.ClaudeConnect.Host.Tests;

public class ConsentBindingTests
{
    /// <summary>
    /// A fixed UTC time keeps the expiry checks deterministic.
    /// </summary>
    private static readonly DateTime Now = new(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Parameters are set in the order given, so tests can pass the same pairs in a different
    /// order.
    /// </summary>
    private static OpenIddictRequest Request(params (string Name, string Value)[] parameters)
    {
        var request = new OpenIddictRequest();
        foreach (var (name, value) in parameters)
        {
            request.SetParameter(name, value);
        }
        return request;
    }

    [Fact]
    public void OnlyAnApprovedUnexpiredConsentPresentedWithItsOwnRequestCanBeUsed()
    {
        var original = Request(("client_id", "c"), ("state", "s1"), ("code_challenge", "x"));
        var approved = new PendingConsent
        {
            ClientId = "c", BindingHash = ConsentBinding.RequestHash(original), State = "approved",
            ExpiresAt = Now.AddMinutes(1), GrantId = Guid.NewGuid(), UserId = Guid.NewGuid()
        };

        // The resumed request adds cc_consent and may order its parameters differently.
        Assert.True(ConsentBinding.CanConsume(approved, Request(("code_challenge", "x"), ("cc_consent", "k"), ("state", "s1"), ("client_id", "c")), Now));
        // A different state value breaks the binding.
        Assert.False(ConsentBinding.CanConsume(approved, Request(("client_id", "c"), ("state", "s2"), ("code_challenge", "x")), Now));
        // An extra parameter that the original did not carry breaks the binding too.
        Assert.False(ConsentBinding.CanConsume(approved, Request(("client_id", "c"), ("state", "s1"), ("code_challenge", "x"), ("scope", "documents.read")), Now));
        // At exactly ExpiresAt the consent is refused, so expiry is exclusive.
        Assert.False(ConsentBinding.CanConsume(approved, original, Now.AddMinutes(1)));
        foreach (var state in new[] { "pending", "denied", "consumed" })
        {
            approved.State = state;
            Assert.False(ConsentBinding.CanConsume(approved, original, Now));
        }
        approved.State = "approved";
        // Approved and in date, but with no GrantId it still cannot be consumed.
        approved.GrantId = null;
        Assert.False(ConsentBinding.CanConsume(approved, original, Now));
    }
}
