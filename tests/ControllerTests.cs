using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ControllerTests : GameTest
{
    [Fact]
    public void RunCarriesAcrossScenes()
    {
        Level level = Scene();
        Level next = null;
        Host.AddScene("WoodMap", 4, () => next = Scene());
        Host.Step();
        level.character.SetWeapon(level.items.GetWeaponFromId(2));
        level.character.SetPower(level.items.GetPowerFromId(1));
        level.character.AddEyecoins(40);
        level.character.AddEyecoinsPremium(5);
        level.character.AddKeys(2);
        level.controller.SaveData();

        SceneManager.LoadScene("WoodMap");
        Host.Step();
        PlayerCharacter character = next.character;
        Assert.Equal(2, character.currWeapon.id);
        Assert.True(character.currWeapon.gameObject.activeSelf);
        Assert.False(next.items.GetWeaponFromId(1).gameObject.activeSelf);
        Assert.Equal(1, character.currPower.id);
        Assert.Equal(new[] { 40, 5, 2 }, new[] { character.currEyecoins, character.currEyecoinsPremium, character.currKeys });
    }

    // A player scene whose item database holds two guns and a heal power under the player
    static Level Scene()
    {
        return World.Level(() =>
        {
            Transform player = Host.Find("Player").transform;
            ItemDatabaseController items = Host.Find("ItemDatabase").GetComponent<ItemDatabaseController>();
            for (int id = 1; id <= 2; id++)
            {
                BasicGun gun = World.Make<BasicGun>("Gun" + id, player);
                gun.id = id;
                items.items.Add(gun);
            }
            HealthPower heal = World.Make<HealthPower>("Heal", player);
            heal.id = 1;
            heal.type = ItemType.power;
            items.items.Add(heal);
        });
    }
}
