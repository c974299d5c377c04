using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
    // The ChooseUsername screen as its prefab wires it: typing in the name field runs the name check.
    static ChooseNameControllerAB ChooseUsername(Transform parent = null)
    {
        ChooseNameControllerAB screen = Make<ChooseNameControllerAB>("ChooseUsername", parent);
        screen.displayTick = Make<Image>("Tick", screen.transform);
        screen.errorMessage = Make<Image>("Error", screen.transform);
        screen.OkButton = Make<Button>("OK", screen.transform);
        screen.displayNameInput = Make<TMP_InputField>("Name", screen.transform);
        screen.displayNameInput.onValueChanged.AddPersistentListener(screen.CheckDisplayInput);
        screen.tickValid = new Sprite { name = "valid" };
        screen.tickInvalid = new Sprite { name = "invalid" };
        return screen;
    }

    [Fact]
    public void A1_name_step_disables_ok_for_an_empty_name_and_enables_it_for_a_name()
    {
        ChooseNameControllerAB screen = ChooseUsername();
        PlayerLoop.Step();
        Assert.False(screen.displayTick.gameObject.activeSelf);

        screen.displayNameInput.text = "Rex";
        Assert.True(screen.OkButton.interactable);
        Assert.Equal("valid", screen.displayTick.sprite.name);

        screen.displayNameInput.text = "";
        Assert.False(screen.OkButton.interactable);
        Assert.True(screen.displayTick.gameObject.activeSelf);
        Assert.Equal("invalid", screen.displayTick.sprite.name);
    }
}
