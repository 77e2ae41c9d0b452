<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE TABLE [<xsl:value-of select="Name"/>] (<xsl:for-each select="Columns/Column">
      <xsl:if test="position()>1">,</xsl:if>
      <xsl:text>&#10;    </xsl:text>[<xsl:value-of select="Name"/>] <xsl:value-of select="ColumnType"/>
      <xsl:if test="DefaultValue!=''"> DEFAULT <xsl:value-of select="DefaultValue"/></xsl:if>
      <xsl:if test="Nullable='false'"> NOT NULL</xsl:if>
    </xsl:for-each>
    <xsl:if test="Columns/Column[IsPrimaryKey='true']">,
    CONSTRAINT [PK_<xsl:value-of select="Name"/>] PRIMARY KEY (<xsl:for-each select="Columns/Column[IsPrimaryKey='true']">[<xsl:value-of select="Name"/>]<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)</xsl:if>
);
</xsl:template>
</xsl:stylesheet>
