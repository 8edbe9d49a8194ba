/*
 * Tests run UILabelParse against a fake entity and check the label text it produces, and test
 * StringToFormula on its own. Show builds a label, sets its pattern, output type and update flag,
 * then calls InitUILabel with the entity. The entity serves properties from a dictionary and keeps
 * the callbacks the label registers, so Set can fire them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LabelParseTests
{
    class Entity : IEntity
    {
        public readonly Dictionary<string, string> Props = new Dictionary<string, string> { { "hp", "100" }, { "mp", "7" }, { "speed", "3.6" } };
        public readonly Dictionary<string, List<PropertyCallback>> Callbacks = new Dictionary<string, List<PropertyCallback>>();

        public string GetProperty(string type, string name, string default_value) { return Props.TryGetValue(name, out string v) ? v : default_value; }
        public void AddPropertyCallBack(string name, PropertyCallback callback)
        {
            if (!Callbacks.ContainsKey(name)) Callbacks[name] = new List<PropertyCallback>();
            Callbacks[name].Add(callback);
        }
        public void RemovePropertyCallBack(string name, PropertyCallback callback) { if (Callbacks.ContainsKey(name)) Callbacks[name].Remove(callback); }

        public void Set(string name, string value)
        {
            Props[name] = value;
            // Callbacks run from a copy of the list, so one may remove itself while it runs.
            foreach (PropertyCallback cb in Callbacks[name].ToArray()) cb(1, name, null, value, false);
        }
    }

    static UILabel Show(string text, Entity entity, UILabelParse.ValueType type = UILabelParse.ValueType.Int, bool update = false)
    {
        var parse = new GameObject("Label", typeof(UILabel)).AddComponent<UILabelParse>();
        parse.labelTex = text;
        parse.OutputType = type;
        parse.m_isUpdata = update;
        parse.InitUILabel(entity);
        return parse.GetComponent<UILabel>();
    }

    [Fact]
    public void LabelShowsPropertiesAndFormulas()
    {
        Host.NewScene();
        var entity = new Entity();

        Assert.Equal("100", Show("{@0:hp}", entity).text);
        Assert.Equal("201", Show("{@0:hp*2+1}", entity).text);
        Assert.Equal("100/100", Show("{@0:hp}/{@0:hp}", entity).text);
        // mp is 7, so 7^2*10 gives 490, and text outside the braces is kept.
        Assert.Equal("EXP 490", Show("EXP {@0:mp^2*10}", entity).text);
    }

    [Fact]
    public void OutputTypesRoundFloatAndBlankZero()
    {
        Host.NewScene();
        var entity = new Entity();

        // Int output rounds 3.6 to 4.
        Assert.Equal("4", Show("{@0:speed}", entity).text);
        Assert.Equal("3.6", Show("{@0:speed}", entity, UILabelParse.ValueType.Float).text);
        // A missing property shows blank as a String but 0 as a Float.
        Assert.Equal("", Show("{@0:missing}", entity, UILabelParse.ValueType.String).text);
        Assert.Equal("0", Show("{@0:missing}", entity, UILabelParse.ValueType.Float).text);
    }

    [Fact]
    public void WatchedPropertiesRefreshTheLabelUntilRemoved()
    {
        Host.NewScene();
        var entity = new Entity();
        UILabel label = Show("{@0:hp}/{@1:mp}", entity, update: true);

        // Only the @0 property is watched, so mp in @1 gets no callback.
        Assert.Equal(new[] { "hp" }, entity.Callbacks.Keys);
        entity.Set("hp", "90");
        Assert.Equal("90/7", label.text);
        Assert.Single(entity.Callbacks["hp"]);
        label.GetComponent<UILabelParse>().OnRemove();
        Assert.Empty(entity.Callbacks["hp"]);
        Show("{@0:hp}", entity);
        // A label without the update flag registers no callback.
        Assert.Empty(entity.Callbacks["hp"]);
    }

    [Fact]
    public void StringToFormulaFollowsArithmeticPrecedence()
    {
        Assert.Equal(7, StringToFormula.Eval("1+2*3"));
        Assert.Equal(9, StringToFormula.Eval("(1+2)*3"));
        // Unary minus binds looser than ^, and ^ groups to the right: 2^3^2 is 2^9, which is 512.
        Assert.Equal(-4, StringToFormula.Eval("-2^2"));
        Assert.Equal(512, StringToFormula.Eval("2^3^2"));
        Assert.Equal(2.5, StringToFormula.Eval("10/4"));
        Assert.Equal(-1, StringToFormula.Eval("2-3"));
        // An unclosed parenthesis throws FormatException.
        Assert.Throws<System.FormatException>(() => StringToFormula.Eval("2*(3"));
    }
}
