/*
 * Checks Brand's property setters: each value is validated before it is stored, so a rejected
 * value leaves the old one in place, and PropertyChanged fires once for each real change but not
 * when the same value is assigned again.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DiagramRIA.Web;
using Xunit;

public class BrandTests
{
    [Fact]
    public void InvalidValueThrowsAndIsNotStored()
    {
        var brand = new Brand { Brand1 = "Volvo", Country = "Sweden" };

        // Brand1 rejects null, empty and 51 characters, so it is required with at most 50; Country
        // accepts null but not 51 characters.
        foreach (string invalid in new[] { null, "", new string('x', 51) })
        {
            Assert.Throws<ValidationException>(() => brand.Brand1 = invalid);
            Assert.Equal("Volvo", brand.Brand1);
        }
        Assert.Throws<ValidationException>(() => brand.Country = new string('x', 51));
        Assert.Equal("Sweden", brand.Country);
        brand.Country = null;
        Assert.Null(brand.Country);
    }

    [Fact]
    public void ChangeIsNotifiedOnceOnlyWhenTheValueDiffers()
    {
        var brand = new Brand { Brand1 = "Volvo" };
        var changed = new List<string>();
        brand.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        // Assigning Saab and 7 a second time must raise nothing, which leaves one notification per
        // property, in order.
        brand.Brand1 = "Saab";
        brand.Brand1 = "Saab";
        brand.Country = "Sweden";
        brand.Id = 7;
        brand.Id = 7;

        Assert.Equal("Saab", brand.Brand1);
        Assert.Equal(new[] { "Brand1", "Country", "Id" }, changed);
    }
}
