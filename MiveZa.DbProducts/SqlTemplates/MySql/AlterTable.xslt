<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="ScriptTable.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">ALTER TABLE `<xsl:value-of select="Name"/>`<xsl:for-each select="Columns/Column">
      <xsl:if test="position()>1">,</xsl:if>
      <xsl:text>&#10;    MODIFY COLUMN </xsl:text>
      <xsl:call-template name="column"/>
    </xsl:for-each>;
</xsl:template>
</xsl:stylesheet>
